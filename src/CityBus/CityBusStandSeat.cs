/*
 * Marks a waiting spot at a bus stop as taken. CityBusStand.GetAVacantSeat sets it when it hands
 * the spot out.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusStandSeat : MonoBehaviour
    {
        public bool isOccupied;
    }
}
