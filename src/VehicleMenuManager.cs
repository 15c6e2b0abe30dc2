/*
 * Drives the vehicle selection menu: it cycles through display vehicles, keeps
 * UserPrefs.currentVehicle as the 1-based mirror of the selected index, and shows that vehicle's
 * stats, lock state and price. Play either advances to the next menu or starts a purchase through
 * GameManager states, and VehiclePurchaseSuccessfull deducts coins, records the unlock, saves and
 * refreshes. vehicles, stats and UserPrefs.vehicleUnlockArray are all indexed by currentVehicle -
 * 1, so their entries must line up.
 */
using UnityEngine;
using System.Collections;

public class VehicleMenuManager : MonoBehaviour
{
    public UILabel coinsLabel;
    public GameObject upgradesPanel;
    public GameObject platform;
    public GameObject lockedPanel;

    /// <summary>
    /// Parallel arrays: entry i of each describes the same vehicle.
    /// </summary>
    public MenuVehicle[] vehicles;
    public VehicleStats[] stats;

    [Header("Vehicle Attributes")]
    public UISprite engineBar;
    public UISprite steerBar;
    public UISprite accelBar;

    /// <summary>
    /// Resting local Y of the platform; the vehicle switches drop the platform below it and tween
    /// it back.
    /// </summary>
    float posy;

    public UILabel priceLabel;
    public UILabel carlabel;
    int currentVehicleIndex = 0;
    void Start()
    {
        // Read before any tween moves the platform, since every later slide-in returns to this
        // height.
        posy = platform.transform.localPosition.y;
        SetVehicleStatus();
    }

    void Update()
    {
        // Rewritten every frame, so coin changes made elsewhere show without an explicit refresh.
        coinsLabel.text = UserPrefs.totalCoins.ToString();
    }
    public void Play()
    {
        // Unlocked vehicles log an analytics event and move on; locked ones go to BuyVehicle
        // instead.
        if (UserPrefs.vehicleUnlockArray[UserPrefs.currentVehicle - 1])
        {
            SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleSelectionMenu:Vehicle" + UserPrefs.currentVehicle + "Selected");
            SingeltonBase<MenuManager>.Instance.SwitchNextMenu();
        }
        else
        {
            BuyVehicle();
        }
    }

    public void Back()
    {
        SingeltonBase<MenuManager>.Instance.SwitchPreviousMenu();
    }

    public void Shop()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
    }

    public void FreeCoins()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.FREECOINS);
        UnityAdsHelper.isRewardedAd = true;
        SingeltonBase<AdsManager>.Instance.ShowRewardedVideo();
    }

	public void NextVehicle()
	{
        vehicles[currentVehicleIndex].vehicle.SetActive(false);
        // Wraps forward: with 4 vehicles, index 3 goes to 0.
        currentVehicleIndex = (currentVehicleIndex == vehicles.Length - 1) ? 0 : currentVehicleIndex + 1;
        UserPrefs.currentVehicle = currentVehicleIndex + 1;
        vehicles[currentVehicleIndex].vehicle.SetActive(true);
		// Drops the platform to -30 so it slides back up to posy over 0.8 s; PreviousVehicle uses
		// a shorter -15 and 0.6 s.
		platform.transform.localPosition = new Vector3(platform.transform.localPosition.x, -30, platform.transform.localPosition.z);
		iTween.MoveTo(platform, iTween.Hash("y", posy, "time", 0.8f, "isLocal", true, "easeType", iTween.EaseType.easeOutCubic));
        SetVehicleStatus();
	}

	public void PreviousVehicle()
	{
        vehicles[currentVehicleIndex].vehicle.SetActive(false);
        // Wraps backward: index 0 goes to vehicles.Length - 1, which is 3 with 4 vehicles.
        currentVehicleIndex = (currentVehicleIndex == 0) ? vehicles.Length - 1 : currentVehicleIndex - 1;
        UserPrefs.currentVehicle = currentVehicleIndex + 1;
        vehicles[currentVehicleIndex].vehicle.SetActive(true);
		platform.transform.localPosition = new Vector3(platform.transform.localPosition.x, -15, platform.transform.localPosition.z);
		iTween.MoveTo(platform, iTween.Hash("y", posy, "time", 0.6f, "isLocal", true, "easeType", iTween.EaseType.easeOutCubic));
        SetVehicleStatus();
    }

    void SetVehicleStatus()
    {
        // Both coroutines wait for the end of the frame, then read UserPrefs.currentVehicle.
        StartCoroutine(SetVehicleUpgradesStatus());
        StartCoroutine(EnableSelectedCar());
    }

    IEnumerator EnableSelectedCar()
    {
        yield return new WaitForEndOfFrame();
        // Re-derives the index from UserPrefs, so in Start the saved selection replaces the
        // default 0 and only that vehicle stays active.
        currentVehicleIndex = UserPrefs.currentVehicle - 1;
        for(int i = 0; i < vehicles.Length; i++)
        {
            if(currentVehicleIndex == i)
            {
                vehicles[i].vehicle.SetActive(true);
            }
            else
            {
                vehicles[i].vehicle.SetActive(false);
            }
        }
    }

    IEnumerator SetVehicleUpgradesStatus()
    {
        yield return new WaitForEndOfFrame();
        // Stats are read as 0–100 and scaled to a 0–1 fill, so a topspeed of 75 gives a 0.75 bar.
        engineBar.fillAmount = 0.01f * stats[UserPrefs.currentVehicle - 1].topspeed;
        steerBar.fillAmount = 0.01f * stats[UserPrefs.currentVehicle - 1].control;
        accelBar.fillAmount = 0.01f * stats[UserPrefs.currentVehicle - 1].accel;

		carlabel.text = stats[UserPrefs.currentVehicle - 1].name;
		

        if (UserPrefs.vehicleUnlockArray[UserPrefs.currentVehicle - 1])
        {
            lockedPanel.SetActive(false);
        }
        else
        {
            lockedPanel.SetActive(true);
            // The price is only refreshed when the locked panel is shown.
            priceLabel.text = string.Empty + stats[UserPrefs.currentVehicle - 1].price;
        }

    }

    public void BuyVehicle()
    {
        int price = stats[UserPrefs.currentVehicle - 1].price;
        // Equal coins suffice: at price 500, 500 coins opens the unlock prompt, while 320 coins
        // sets CoinsNeeded to 180 and enters the out-of-coins state.
        if (UserPrefs.totalCoins >= price)
        {
            Constants.POPUP_MESSAGE = "Do you want to unlock \n this Bus for $ " + price + "?";
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.VEHICLEUNLOCK);
        }
        else
        {
            VehicleUpgradeMenuListener.CoinsNeeded = price - UserPrefs.totalCoins;
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);
        }
    }

    public void VehiclePurchaseSuccessfull()
    {
        SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleSelectionMenu:Vehicle" + UserPrefs.currentVehicle + "Unlocked");
        int price = stats[UserPrefs.currentVehicle - 1].price;
        // Coins, unlock flag and save all come before the refresh, so the panel reads the new
        // unlock state.
        SingeltonBase<GameManager>.Instance.SubtractCoins(price);
        UserPrefs.vehicleUnlockArray[UserPrefs.currentVehicle - 1] = true;
        UserPrefs.Save();
        SetVehicleStatus();
    }
}
