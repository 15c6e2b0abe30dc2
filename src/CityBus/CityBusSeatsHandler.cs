/*
 * Finds free seats in the bus and builds walking paths to and from them. Rows are searched in
 * allRows order. The searches only read isFilled, so a caller must set it after taking a seat. The
 * paths assume that each seat sits two levels below an aisle point in the hierarchy.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusSeatsHandler : MonoBehaviour
    {
        public CityBusSeatsRow[] allRows;


        /// <summary>
        /// Searches row by row and, within each row, seat by seat. It returns null when every seat
        /// is filled.
        /// </summary>
        public CityBusSeat GetAVacantSeatFromFront()
        {
            for (int i = 0; i < allRows.Length; i++)
            {
                for (int j = 0; j < allRows[i].seatsInRow.Length; j++)
                {
                    if (allRows[i].seatsInRow[j].isFilled == false)
                    {
                        return allRows[i].seatsInRow[j];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only seat index 0 of each row, from the first row on, and returns null when all
        /// of those are filled.
        /// </summary>
        public CityBusSeat GetAVacantRightSeat()
        {
            for (int i = 0; i < allRows.Length; i++)
            {
                if (allRows[i].GetFirstSeat().isFilled == false)
                {
                    return allRows[i].GetFirstSeat();
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only the last seat of each row, and returns null when all of those are filled.
        /// </summary>
        public CityBusSeat GetAVacantLeftSeat()
        {
            for (int i = 0; i < allRows.Length; i++)
            {
                if (allRows[i].GetLastSeat().isFilled == false)
                {
                    return allRows[i].GetLastSeat();
                }
            }
            return null;
        }

        public Vector3[] GetPathToSeat(CityBusSeat busSeat)
        {
            // The path runs from the seat's grandparent, to its parent, to the seat itself.
            return new Vector3[3] { busSeat.transform.parent.parent.position, busSeat.transform.parent.position, busSeat.transform.position };
        }

        public Vector3[] GetPathFromSeat(CityBusSeat busSeat)
        {
            // Retraces the way to the seat in reverse, then ends at the third door-to-aisle point
            // of the bus.
            return new Vector3[3] { busSeat.transform.parent.position, busSeat.transform.parent.parent.position, BusConductor.instance.doorToAislePositions[2].position };
        }
    }
}
