using UnityEngine;
using CityBus;

/// <summary>
/// The level's HUD: fuel, speedometer, turn indicators, the forward and respawn buttons and the park straight popup.
/// </summary>
public class HUDMenuEventListner : MonoBehaviour
{
    public static UITweener leftindiTween;
    public static UITweener rightindiTween;

    public GameObject target;                       //the player's bus
    public UITweener leftIndicator;
    public UITweener rightIndicator;
    public GameObject forwardButton;
    public GameObject respawnButton;
    public GameObject parkStraightPopup;
    public Speedometer speedometer;
    public float fastForwardTimeScale = 4f;
    public float popupShowTime = 2f;

    private float fuelTime;
    private float popupTimeLeft;

    void Awake()
    {
        leftindiTween = leftIndicator;
        rightindiTween = rightIndicator;
    }

    void Start()
    {
        setFuelTime();
    }

    void Update()
    {
        // Fuel burns in game time, only while playing. Running dry ends the level once.
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
        {
            fuelTime -= Time.deltaTime;
            if (fuelTime <= 0)
            {
                fuelTime = 0;
                CityBusLevelManager.instance.OutofTime();
            }
        }

        // Speed in km/h, from the bus's speed in units (metres) per second.
        speedometer.UpdateSpeed((int)(target.GetComponent<Rigidbody>().velocity.magnitude * 3.6f));

        if (popupTimeLeft > 0)
        {
            popupTimeLeft -= Time.deltaTime;
            if (popupTimeLeft <= 0)
            {
                parkStraightPopup.SetActive(false);
            }
        }
    }

    public void setFuelTime()
    {
        fuelTime = CityBusLevelManager.instance.currentLevel.totalTimeAllowed;
    }

    public void SetHalfFuelTime()
    {
        fuelTime = CityBusLevelManager.instance.currentLevel.totalTimeAllowed * 0.5f;
    }

    public void ResetIndicators()
    {
        leftindiTween.enabled = false;
        rightindiTween.enabled = false;
    }

    public void SetForwardButtonState(bool isShown)
    {
        forwardButton.SetActive(isShown);
    }

    public void SetRespawnButtonState(bool isShown)
    {
        respawnButton.SetActive(isShown);
    }

    public void ShowPopupParkStraight()
    {
        parkStraightPopup.SetActive(true);
        popupTimeLeft = popupShowTime;
    }

    /// <summary>
    /// Forward button: speeds the game up until the bus leaves the stand, where time goes back to normal.
    /// </summary>
    public void Forward()
    {
        Time.timeScale = fastForwardTimeScale;
    }

    /// <summary>
    /// Respawn button: puts the bus back on the level's spawning point, at rest.
    /// </summary>
    public void Respawn()
    {
        Transform spawn = CityBusLevelManager.instance.GetBusSpawningTransform();
        Rigidbody body = target.GetComponent<Rigidbody>();
        target.transform.position = spawn.position;
        target.transform.rotation = spawn.rotation;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
    }
}
