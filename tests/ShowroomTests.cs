/*
 * Drives the vehicle showroom menu through browsing, playing, buying, the shop and free coins,
 * then checks its labels, bars, panels, game state and saved progress. Each test first calls
 * Build, which wires the showroom, a GameManager and a MenuManager by hand. The tests then act on
 * the shared showroom and menus fields. Vehicle numbers in UserPrefs.currentVehicle count from 1,
 * while the vehicles and stats arrays count from 0.
 */
using UnityEngine;
using Xunit;

public class ShowroomTests : SceneTest
{
    VehicleMenuManager showroom;
    GameObject[] menus;

    /// <summary>
    /// The showroom menu with three buses; the second costs 500 and the third 800.
    /// </summary>
    void Build()
    {
        // Host.Frame runs one frame after the setup, so the first assertions of a test see the
        // showroom after it has reacted to the wiring.
        Host.Load(() =>
        {
            // The menu order matters: index 0 is where Back leads, 1 is the showroom and the
            // current menu, and 2 is where Play leads for an unlocked bus.
            menus = new[] { new GameObject("MainMenu"), new GameObject("VehicleMenu"), new GameObject("LevelMenu") };
            showroom = Make<VehicleMenuManager>("VehicleMenu");
            showroom.coinsLabel = Make<UILabel>();
            showroom.priceLabel = Make<UILabel>();
            showroom.carlabel = Make<UILabel>();
            showroom.engineBar = Make<UISprite>();
            showroom.steerBar = Make<UISprite>();
            showroom.accelBar = Make<UISprite>();
            showroom.platform = new GameObject("Platform");
            showroom.platform.transform.localPosition = new Vector3(0f, 5f, 0f);
            showroom.lockedPanel = new GameObject("LockedPanel");
            showroom.vehicles = new MenuVehicle[3];
            showroom.stats = new VehicleStats[3];
            for (int i = 0; i < 3; i++)
            {
                showroom.vehicles[i] = new MenuVehicle { vehicle = new GameObject("Bus" + i) };
                // With prices 0, 500 and 800, only the first bus is free by default; topspeed runs
                // 50, 60, 70 and accel 30, 31, 32.
                showroom.stats[i] = new VehicleStats { name = "Bus " + (i + 1), price = new[] { 0, 500, 800 }[i], topspeed = 50 + 10 * i, control = 40, accel = 30 + i };
            }
            GameManager gameManager = Make<GameManager>("GameManager");
            gameManager.popupMessageLabel = Make<UILabel>();
            gameManager.coinsNeededLabel = Make<UILabel>();
            // Only the STORE slot gets a screen, and the other slots stay null.
            gameManager.stateScreens = new GameObject[5];
            gameManager.stateScreens[(int)GameManager.GameState.STORE] = new GameObject("Store");
            MenuManager menuManager = Make<MenuManager>("MenuManager");
            menuManager.menus = menus;
            menuManager.currentMenu = 1;
            menus[0].SetActive(false);
            menus[2].SetActive(false);
        });
        Host.Frame();
    }

    GameManager Game { get { return SingeltonBase<GameManager>.Instance; } }

    [Fact]
    public void BrowsingWrapsAroundAndShowsEachBus()
    {
        // Starting on vehicle 2 selects vehicles[1], the 500-coin bus, which is locked by default.
        UserPrefs.currentVehicle = 2;
        Build();
        VehicleMenuManager menu = showroom;
        Assert.Single(menu.vehicles, v => v.vehicle.activeSelf);
        Assert.True(menu.vehicles[1].vehicle.activeSelf);
        Assert.Equal("Bus 2", menu.carlabel.text);
        // Bus 2 has topspeed 60, and the engine bar is expected to read 0.6 for it.
        Assert.Equal(0.6f, menu.engineBar.fillAmount, 3);
        Assert.True(menu.lockedPanel.activeSelf);
        Assert.Equal("500", menu.priceLabel.text);

        // Next drops the platform to -30 at once. Over about 0.9 seconds it rises back to its
        // start height of 5, and by then the selection has moved to 3.
        menu.NextVehicle();
        Assert.Equal(-30f, menu.platform.transform.localPosition.y);
        Host.Run(0.4f);
        Assert.InRange(menu.platform.transform.localPosition.y, -30f, 4.9f);
        Host.Run(0.5f);
        Assert.Equal(5f, menu.platform.transform.localPosition.y, 3);
        Assert.Equal(3, UserPrefs.currentVehicle);
        Assert.Equal("Bus 3", menu.carlabel.text);
        Assert.Equal("800", menu.priceLabel.text);

        // From 3, Next wraps to 1, the free bus, so the locked panel hides. Previous from 1 wraps
        // back to 3 and starts the platform at -15 rather than -30.
        menu.NextVehicle();
        Host.Frame();
        Assert.Equal(1, UserPrefs.currentVehicle);
        Assert.False(menu.lockedPanel.activeSelf);
        menu.PreviousVehicle();
        Assert.Equal(-15f, menu.platform.transform.localPosition.y);
        Host.Frame();
        Assert.Equal(3, UserPrefs.currentVehicle);
        Assert.True(menu.vehicles[2].vehicle.activeSelf && !menu.vehicles[0].vehicle.activeSelf);
        Assert.Equal(UserPrefs.totalCoins.ToString(), menu.coinsLabel.text);
    }

    [Fact]
    public void PlayingAnUnlockedBusGoesOnAndALockedOneGoesToBuying()
    {
        Build();
        // Bus 1 costs 0, so Play logs the selection event and switches from the showroom to the
        // level menu. Bus 2 is locked, so Play ends in OUTOFCOINS.
        showroom.Play();
        Assert.Contains("GA design event: VehicleSelectionMenu:Vehicle1Selected", logs);
        Assert.True(menus[2].activeSelf && !menus[1].activeSelf);

        showroom.NextVehicle();
        showroom.Play();
        Assert.Equal(GameManager.GameState.OUTOFCOINS, Game.GetCurrentGameState());
    }

    [Fact]
    public void BuyingNeedsEnoughCoins()
    {
        Build();
        showroom.NextVehicle();
        // With 320 coins against the 500 price, 500 - 320 = 180 is shown as needed. With exactly
        // 500, BuyVehicle only asks for confirmation and spends nothing yet.
        UserPrefs.totalCoins = 320;
        showroom.BuyVehicle();
        Assert.Equal(GameManager.GameState.OUTOFCOINS, Game.GetCurrentGameState());
        Assert.Equal("180", Game.coinsNeededLabel.text);

        UserPrefs.totalCoins = 500;
        showroom.BuyVehicle();
        Assert.Equal(GameManager.GameState.VEHICLEUNLOCK, Game.GetCurrentGameState());
        Assert.Equal("Do you want to unlock \n this Bus for $ 500?", Game.popupMessageLabel.text);
        Assert.Equal(500, UserPrefs.totalCoins);
    }

    [Fact]
    public void AConfirmedPurchaseUnlocksTheBusForGood()
    {
        Build();
        showroom.NextVehicle();
        // Confirming spends 500 of 700, leaving 200. Zeroing the in-memory values and reloading
        // then shows that coins, the unlock and the current vehicle were saved to PlayerPrefs,
        // with bus 1 still unlocked and bus 3 still locked.
        UserPrefs.totalCoins = 700;
        showroom.VehiclePurchaseSuccessfull();
        Host.Frame();
        Assert.Equal(200, UserPrefs.totalCoins);
        Assert.True(UserPrefs.vehicleUnlockArray[1]);
        Assert.False(showroom.lockedPanel.activeSelf);

        UserPrefs.totalCoins = 0;
        UserPrefs.vehicleUnlockArray[1] = false;
        UserPrefs.Load();
        Assert.Equal(200, UserPrefs.totalCoins);
        Assert.True(UserPrefs.vehicleUnlockArray[1] && UserPrefs.vehicleUnlockArray[0] && !UserPrefs.vehicleUnlockArray[2]);
        Assert.Equal(2, UserPrefs.currentVehicle);
    }

    [Fact]
    public void ShopBackAndFreeCoins()
    {
        Build();
        // Shop shows the STORE screen, and Back returns to menus[0].
        showroom.Shop();
        Assert.Equal(GameManager.GameState.STORE, Game.GetCurrentGameState());
        Assert.True(Game.stateScreens[(int)GameManager.GameState.STORE].activeSelf);
        showroom.Back();
        Assert.True(menus[0].activeSelf && !menus[1].activeSelf);

        // FreeCoins credits the reward amount of 50 at once and hides the store screen. A later
        // rewarded video from AdsManager adds nothing more, since isRewardedAd is false.
        TapdaqManager.Instance.rewardAmount = 50;
        showroom.FreeCoins();
        Assert.Equal(GameManager.GameState.FREECOINS, Game.GetCurrentGameState());
        Assert.False(Game.stateScreens[(int)GameManager.GameState.STORE].activeSelf);
        Assert.Equal(50, UserPrefs.totalCoins);
        Assert.False(UnityAdsHelper.isRewardedAd);

        SingeltonBase<AdsManager>.Instance.ShowRewardedVideo();
        Assert.Equal(50, UserPrefs.totalCoins);
    }
}
