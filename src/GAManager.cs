using UnityEngine;

/// <summary>
/// The analytics service is not part of the game: a design event is written to the log.
/// </summary>
public class GAManager : SingeltonBase<GAManager>
{
    public void LogDesignEvent(string eventName)
    {
        Debug.Log("GA design event: " + eventName);
    }
}
