/*
 * Holds one parking lot's state: it logs whatever enters its trigger, can hide a guide arrow,
 * zeroes the shared parking progress in UserPrefs, and finishes the level through a
 * WheelControllerGenericNew component on the same object.
 */
using UnityEngine;

public class ParkingLotController : MonoBehaviour
{
    public static int CurrentLotID;
    public static bool IsBusInLot;
    public int LotID;
    bool isLevelFinished = false;
    bool isParkingLotIndicator;
    UIPanel parkingLotIndicator;
    public bool isParkingComplete;
    bool hudMessageShown = false;
    ParkingLotType ParkingLotTypeStatus;
    ParkingLotType.ParkingType currentLevelParkingType;
    GameObject arrow;
    // Use this for initialization

    public HUDMenuEventListner hud;

    void Start()
    {
        isParkingComplete = false;
    }

    void OnTriggerEnter(Collider collisionInfo)
    {
        // LogError is used, so the tag still shows when the console hides ordinary logs.
        Debug.LogError(collisionInfo.gameObject.tag);
    }

    void AddParkingIndicator()
    {
        if(arrow != null)
        {
            arrow.GetComponent<MeshRenderer>().enabled = false;
        }
        // Once the level is finished, the indicator flag is left as it was.
        if (!isLevelFinished)
        {
            isParkingLotIndicator = true;
        }
    }

    void ResetParkingIndicatorValues()
    {
        if (isParkingLotIndicator)
        {
            UserPrefs.parkingLotLoadingValue = 0;
        }
        // The progress is zeroed whether or not the indicator is active.
        UserPrefs.parkingLotLoadingValue = 0;
    }

    public void ParkingComplete()
    {
        // Needs a WheelControllerGenericNew on this same GameObject; without one the call throws
        // before isParkingComplete is set.
        gameObject.GetComponent<WheelControllerGenericNew>().levelCompleted(0.2f);
        isParkingComplete = true;
    }
}
