/*
 * Finds ground points under the bus's outer reference transforms, builds from them a walking path
 * for a passenger to reach the bus, and checks whether the bus is upright.
 * ResetBusOuterRaycastedGroundPositions must run and return true before GetPathForPassenger,
 * because the path reads the array it fills. The path uses the first outer transform that the
 * passenger stands in front of, and every path ends at ground point 4. Awake caches the scene's
 * CoinsHandler so other scripts can charge fines through the bus.
 */
using UnityEngine;

namespace CityBus
{
    [RequireComponent(typeof(Rigidbody))]
    public class BusController : MonoBehaviour
    {
        public Transform[] busOuterTransforms;
        /// <summary>
        /// Kept parallel to busOuterTransforms: entry i is the ground point straight below
        /// transform i.
        /// </summary>
        public Vector3[] busOuterRaycastedGroundPositions;

        [HideInInspector]
        public CoinsHandler coinsHandler;

        private void Awake()
        {
            coinsHandler = FindObjectOfType<CoinsHandler>();
        }

        public bool ResetBusOuterRaycastedGroundPositions ()
        {
            bool shouldUpdate = true;
            RaycastHit raycastHit;
            Ray ray = new Ray();
            ray.direction = Vector3.down;

            // Reallocated on every call, so after a failed raycast the entries from the miss
            // onward stay at Vector3.zero.
            busOuterRaycastedGroundPositions = new Vector3[busOuterTransforms.Length];

            for (int i = 0; i < busOuterTransforms.Length; i++)
            {
                ray.origin = busOuterTransforms[i].position;
                // Each ray points straight down from an outer transform and reaches at most 5
                // units.
                if (Physics.Raycast(ray, out raycastHit, CityConstants.maxDistanceToRaycastForOuterBusPositions))
                {
                    // GetPoint with the hit distance gives the hit point on the ground.
                    busOuterRaycastedGroundPositions[i] = ray.GetPoint(raycastHit.distance);
                }
                else
                {
                    // One miss ends the whole refresh with false, so callers must not build a path
                    // from the array.
                    shouldUpdate = false;
                    return shouldUpdate;
                }
            }

            return shouldUpdate;
        }

        public Vector3[] GetPathForPassenger(PersonController passenger)
        {
            for (int i = 0; i < busOuterRaycastedGroundPositions.Length; i++)
            {
                // A dot product above zero means the passenger is on the forward side of that
                // transform. For example, forward (0,0,1) and an offset of (1,0,1) give about
                // 0.707, so that index matches.
                if (Vector3.Dot(busOuterTransforms[i].forward, (passenger.transform.position - busOuterTransforms[i].transform.position).normalized) > 0)
                {
                    // These cases need at least five outer transforms. Cases 1 and 3 detour
                    // through points 0 and 2 before reaching 4.
                    switch (i)
                    {
                        case 0: return new Vector3[] { busOuterRaycastedGroundPositions[0], busOuterRaycastedGroundPositions[4] };
                        case 1: return new Vector3[] { busOuterRaycastedGroundPositions[1], busOuterRaycastedGroundPositions[0], busOuterRaycastedGroundPositions[4] };
                        case 2: return new Vector3[] { busOuterRaycastedGroundPositions[2], busOuterRaycastedGroundPositions[4] };
                        case 3: return new Vector3[] { busOuterRaycastedGroundPositions[3], busOuterRaycastedGroundPositions[2], busOuterRaycastedGroundPositions[4] };
                        case 4: return new Vector3[] { busOuterRaycastedGroundPositions[4] };
                        // An index of 5 or more logs an error, leaves the switch and lets the loop
                        // try the next index.
                        default: DebugNew.LogError("BusController: GetPathForPassenger (PersonController passenger)  index i: " + i + " out of range."); break;
                    }
                }
            }

            DebugNew.LogWarning("BusController: GetPathForPassenger (PersonController passenger)  no such path exists to get to the bus");
            // When no transform faces the passenger, the caller gets an empty path.
            return new Vector3[0];
        }

        public bool IsBusStanding()
        {
            // The dot product of the bus's up vector and world up is the cosine of its tilt. The
            // 0.8 threshold accepts tilts under about 36.9 degrees.
            if(Vector3.Dot(transform.up, Vector3.up) > CityConstants.busStandingPositionRatio)
            {
                return true;
            }

            return false;
        }
    }
}
