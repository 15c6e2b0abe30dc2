/*
 * Marks a bus seat as filled or free. The seat handler's searches skip filled seats.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusSeat : MonoBehaviour
    {
        public bool isFilled;
    }
}
