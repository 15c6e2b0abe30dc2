/*
 * Models road junctions as a graph in which each signal knows the signals its roads lead to. At
 * startup each signal takes its ground position from the X and Z axes, reads its index from the
 * number in its object name, and stores itself in the parent manager's table under that index. The
 * manager then asks each signal which of its road segments lies nearest a point, and the endpoints
 * are written back into the manager's shared fields. It also runs a depth-limited search from one
 * signal to a target index.
 */
using UnityEngine;

namespace CityBus {
    public class MapSignal : MonoBehaviour {
        public MapSignal[] leadsToSignals = null;
        public int signalIndex = 0;
        public Vector2 signalPos = Vector2.zero;


        MapSignalManager mapSignalManager = null;

        // Start is called before the first frame update
        void Start() {
            signalPos = new Vector2(transform.position.x, transform.position.z);
            // Splitting on both parentheses puts the number in the second piece, e.g. "Signal
            // (12)" gives "Signal ", "12" and "", so the name must hold a number in parentheses or
            // the parse throws.
            string[] tempNameList = gameObject.name.Split(new string[2] { "(", ")" }, System.StringSplitOptions.None);
            signalIndex = int.Parse(tempNameList[1]);

            // The parent must hold a MapSignalManager whose table is already sized, which its
            // Awake does before any Start runs.
            mapSignalManager = transform.parent.GetComponent<MapSignalManager>();
            mapSignalManager.RegisterSignal(signalIndex, this);
        }

        public float GetDistanceFromRoads(Vector2 targetPos, Vector2 targetDir, float nearestDistance) {
            float tempSum = 0;
            int tempNearestIndex = -1;
            for (int i = 0; i < leadsToSignals.Length; i++) {
                // The distances to both segment ends, minus the segment length, give zero on the
                // segment and more off it: ends (0,0) and (10,0) with target (5,3) give 5.83 +
                // 5.83 - 10 = 1.66.
                tempSum = Vector2.Distance(signalPos, targetPos) + Vector2.Distance(leadsToSignals[i].signalPos, targetPos) - Vector2.Distance(signalPos, leadsToSignals[i].signalPos);
                if (tempSum < nearestDistance) {
                    nearestDistance = tempSum; tempNearestIndex = i;
                    // The target's heading sets the order of the ends: if it points from this
                    // signal toward the linked one, this signal becomes the previous one.
                    if (Vector3.Dot(targetDir, (leadsToSignals[i].signalPos - signalPos)) > 0) {
                        mapSignalManager.tempPrevMapSignal = this;
                        mapSignalManager.tempNextMapSignal = leadsToSignals[i];
                    }
                    else {
                        mapSignalManager.tempPrevMapSignal = leadsToSignals[i];
                        mapSignalManager.tempNextMapSignal = this;
                    }
                }
            }
            // Returning the updated minimum lets the caller chain it through every signal, so only
            // the overall nearest segment's endpoints stay in the manager.
            return nearestDistance;
        }

        public bool FindPath(int toSignalIndex, int allowedHops, ref int[] oldPath) {
            allowedHops--;
            if (allowedHops < 0) {
                return false;
            }

            // Each level writes its index one slot lower, so the start lands in the last slot and
            // the destination near slot 0, and the path reads in reverse.
            oldPath[allowedHops] = signalIndex;
            if (signalIndex == toSignalIndex) {
                Debug.Log(string.Join(", ", oldPath));
                return true;
            }

            bool tempFoundRepeat = false;
            for (int i = 0; i < leadsToSignals.Length; i++) {
                tempFoundRepeat = false;
                // Signals already on the path are skipped, which keeps the search from looping
                // round a cycle.
                for(int j = 0; j < oldPath.Length; j++) {
                    if(oldPath[j] == leadsToSignals[i].signalIndex) {
                        tempFoundRepeat = true;
                    }
                }
                if (!tempFoundRepeat) {
                    if (leadsToSignals[i].FindPath(toSignalIndex, allowedHops, ref oldPath)) { return true; }
                    else {
                        // The slots below allowedHops were written by the failed branch, and
                        // resetting them to -1 stops them blocking later branches in the repeat
                        // check.
                        for (int j = 0; j < allowedHops; j++) {
                            oldPath[j] = -1;
                        }
                    }
                }
            }
            return false;
        }

        
    }
}
