/*
 * Plans the route from the bus to the current bus stand over the signal graph. Awake sizes the
 * signal table from the child count, and each child signal fills its own slot in Start. The search
 * runs by delayed Invoke one second after startup and half a second after each new bus stand is
 * set. It copies the bus pose into its own transform, then finds the road segment nearest the
 * stand and the one nearest the bus, each search overwriting the shared previous and next signal
 * fields. It picks a direct line, a line through one signal or a searched signal path, and hands
 * the points to mapRouteMaker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CityBus {
    public class MapSignalManager : MonoBehaviour {

        public MapRouteMaker mapRouteMaker = null;
        /// <summary>
        /// Indexed by each signal's parsed number, so the numbers must run from 0 to one less than
        /// the child count. A larger number throws in RegisterSignal, and an unfilled slot throws
        /// in the search loops.
        /// </summary>
        public MapSignal[] allSignals = null;


        Transform busStandTransform = null;
        /// <summary>
        /// Stands in for the bus: its position and rotation are copied from BusConductor before
        /// each search, and its forward gives the bus heading.
        /// </summary>
        public Transform busTransform = null;

        [HideInInspector]
        public MapSignal tempPrevMapSignal = null;
        [HideInInspector]
        public MapSignal tempNextMapSignal = null;


        public static MapSignalManager instance;

        private void Awake() {
            allSignals = new MapSignal[transform.childCount];
        }

        public void RegisterSignal(int signalIndex, MapSignal tempSignal) {
            allSignals[signalIndex] = tempSignal;
        }

        // Start is called before the first frame update
        void Start() {
            // The delay gives every child signal time to register, and busStandTransform must also
            // be set by then or the search throws.
            Invoke("InstantaneousPathFinding", 1);
        }

        public void UpdateBusStandTransform(Transform newBusStandTransform) {
            busStandTransform = newBusStandTransform;
            Invoke("InstantaneousPathFinding", 0.5f);
        }

        void InstantaneousPathFinding() {

            busTransform.position = BusConductor.instance.transform.position;
            busTransform.rotation = BusConductor.instance.transform.rotation;

            // 50 is the largest detour a segment may have and still be chosen. If no segment beats
            // it, the shared fields keep the endpoints left by the earlier search.
            float nearestDistance = 50;
            Vector2 tempTargetPos = new Vector2(busStandTransform.position.x, busStandTransform.position.z);
            // The stand's heading along the road is taken from its right vector, not its forward.
            Vector2 tempTargetDir = new Vector2(busStandTransform.right.x, busStandTransform.right.z);
            for (int i = 0; i < allSignals.Length; i++) {
                nearestDistance = allSignals[i].GetDistanceFromRoads(tempTargetPos, tempTargetDir, nearestDistance);
            }
            // These are copied out before the bus search overwrites the same shared fields.
            MapSignal busStandPrevMapSignal = tempPrevMapSignal;
            MapSignal busStandNextMapSignal = tempNextMapSignal;

            nearestDistance = 50;
            tempTargetPos = new Vector2(busTransform.position.x, busTransform.position.z);
            tempTargetDir = new Vector2(busTransform.forward.x, busTransform.forward.z);
            for (int i = 0; i < allSignals.Length; i++) {
                nearestDistance = allSignals[i].GetDistanceFromRoads(tempTargetPos, tempTargetDir, nearestDistance);
            }
            MapSignal busPrevMapSignal = tempPrevMapSignal;
            MapSignal busNextMapSignal = tempNextMapSignal;

            Vector3[] completePath = new Vector3[] { };

            // Bus and stand on the same segment, with the endpoints in either order, get a
            // straight two-point path. Otherwise the route runs from the signal the bus heads
            // toward to the signal before the stand.
            if (busPrevMapSignal == busStandPrevMapSignal) {
                if (busNextMapSignal == busStandNextMapSignal) {
                    // The end point sits busStandDistanceError units along the stand's forward
                    // from the stand.
                    completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * CityConstants.busStandDistanceError };
                }
                else {
                    completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                }
            }
            else if (busPrevMapSignal == busStandNextMapSignal) {
                if (busNextMapSignal == busStandPrevMapSignal) {
                    completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * CityConstants.busStandDistanceError };
                }
                else {
                    completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                }
            }
            else if (busNextMapSignal == busStandPrevMapSignal) {
                if (busPrevMapSignal == busStandNextMapSignal) {
                    completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * CityConstants.busStandDistanceError };
                }
                else {
                    completePath = new Vector3[3] { busTransform.position, busNextMapSignal.transform.position, busStandTransform.position + busStandTransform.forward * CityConstants.busStandDistanceError };
                }
            }
            else if (busNextMapSignal == busStandNextMapSignal) {
                if (busPrevMapSignal == busStandPrevMapSignal) {
                    completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * CityConstants.busStandDistanceError };
                }
                else {
                    completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                }
            }
            else {
                completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
            }
            mapRouteMaker.UpdateRoute(completePath);
        }

        /// <summary>
        /// Repeats the same search every two seconds without end, using the stand's forward as its
        /// heading and a fixed offset of 5. When doWait is true, one frame is yielded per signal so
        /// each search is spread over frames.
        /// </summary>
        IEnumerator PathFinding() {

            yield return new WaitForSeconds(1);

            busTransform.position = BusConductor.instance.transform.position;
            busTransform.rotation = BusConductor.instance.transform.rotation;

            bool doWait = false;
            while (true) {

                float nearestDistance = 50;
                Vector2 tempTargetPos = new Vector2(busStandTransform.position.x, busStandTransform.position.z);
                Vector2 tempTargetDir = new Vector2(busStandTransform.forward.x, busStandTransform.forward.z);
                for (int i = 0; i < allSignals.Length; i++) {
                    nearestDistance = allSignals[i].GetDistanceFromRoads(tempTargetPos, tempTargetDir, nearestDistance);

                    if (doWait) {
                        yield return null;
                    }
                }
                MapSignal busStandPrevMapSignal = tempPrevMapSignal;
                MapSignal busStandNextMapSignal = tempNextMapSignal;

                nearestDistance = 50;
                tempTargetPos = new Vector2(busTransform.position.x, busTransform.position.z);
                tempTargetDir = new Vector2(busTransform.forward.x, busTransform.forward.z);
                for (int i = 0; i < allSignals.Length; i++) {
                    nearestDistance = allSignals[i].GetDistanceFromRoads(tempTargetPos, tempTargetDir, nearestDistance);

                    if (doWait) {
                        yield return null;
                    }
                }
                MapSignal busPrevMapSignal = tempPrevMapSignal;
                MapSignal busNextMapSignal = tempNextMapSignal;

                Vector3[] completePath = new Vector3[] { };

                if (busPrevMapSignal == busStandPrevMapSignal) {
                    if (busNextMapSignal == busStandNextMapSignal) {
                        completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * 5 };
                    }
                    else {
                        completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                    }
                }
                else if (busPrevMapSignal == busStandNextMapSignal) {
                    if (busNextMapSignal == busStandPrevMapSignal) {
                        completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * 5 };
                    }
                    else {
                        completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                    }
                }
                else if (busNextMapSignal == busStandPrevMapSignal) {
                    if (busPrevMapSignal == busStandNextMapSignal) {
                        completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * 5 };
                    }
                    else {
                        completePath = new Vector3[3] { busTransform.position, busNextMapSignal.transform.position, busStandTransform.position + busStandTransform.forward * 5 };
                    }
                }
                else if (busNextMapSignal == busStandNextMapSignal) {
                    if (busPrevMapSignal == busStandPrevMapSignal) {
                        completePath = new Vector3[2] { busTransform.position, busStandTransform.position + busStandTransform.forward * 5 };
                    }
                    else {
                        completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                    }
                }
                else {
                    completePath = CreatePathPosition(busNextMapSignal.signalIndex, busStandPrevMapSignal.signalIndex);
                }

                mapRouteMaker.UpdateRoute(completePath);

                yield return new WaitForSeconds(2);
                busTransform.position = BusConductor.instance.transform.position;
                busTransform.rotation = BusConductor.instance.transform.rotation;
                doWait = false;
            }
        }

        /// <summary>
        /// FindPath returns the destination first, so the indices are read back to front between
        /// the bus position and the point before the stand. For example, [7, 4, 2] found from 2 to
        /// 7 gives bus, signal 2, signal 4, signal 7, stand. An empty result leaves just the bus
        /// and the stand.
        /// </summary>
        Vector3[] CreatePathPosition(int fromSignalIndex, int toSignalIndex) {
            int[] tempArray = FindPath(fromSignalIndex, toSignalIndex);
            int tempLength = tempArray.Length;

            Vector3[] completePath = new Vector3[tempLength + 2];
            completePath[0] = busTransform.position;
            completePath[tempLength + 1] = busStandTransform.position + busStandTransform.forward * CityConstants.busStandDistanceError;

            for (int i = 0; i < tempLength; i++) {
                completePath[i + 1] = allSignals[tempArray[tempLength - 1 - i]].transform.position;
            }
            return completePath;
        }

        /// <summary>
        /// Iterative deepening tries paths of 1 to 19 signals and returns the first hit, which has
        /// the fewest signals. The array is filled with -1 each round so no index from an earlier
        /// round trips the repeat check, and no hit returns an empty array.
        /// </summary>
        int[] FindPath(int fromSignalIndex, int toSignalIndex) {
            int[] tempArray;
            for (int i = 1; i < 20; i++) {
                tempArray = new int[i];
                for (int j = 0; j < tempArray.Length; j++) {
                    tempArray[j] = -1;
                }
                if (allSignals[fromSignalIndex].FindPath(toSignalIndex, i, ref tempArray)) {
                    return tempArray;
                }
            }
            return new int[0];
        }

        private void OnEnable() {
            // The static instance points to the most recently enabled manager and is cleared on
            // disable.
            instance = this;
        }

        private void OnDisable() {
            instance = null;
        }
    }
}
