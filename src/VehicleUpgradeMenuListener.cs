using UnityEngine;

public class VehicleUpgradeMenuListener : MonoBehaviour
{
    /// <summary>
    /// Coins still missing for the vehicle the player tried to buy.
    /// </summary>
    public static int CoinsNeeded;
}
