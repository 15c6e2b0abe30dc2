/*
 * Moves a map icon each frame so that it follows the bus at a fixed height, turned to the bus's
 * heading on the horizontal plane.
 */
using UnityEngine;

namespace CityBus
{
    public class MapBusIndicator : MonoBehaviour
    {
        Vector3 myPos, myForward;
        private Transform targetTransform;
        public float busIndicatorHeight;

        void Start()
        {
            myPos = transform.position;
            myForward = transform.forward;
        }

        void LateUpdate()
        {
            if (targetTransform == null)
            {
                // The first frame only looks up the bus and leaves the icon where it is.
                targetTransform = BusConductor.instance.transform;
                return;
            }

            myPos = targetTransform.position;
            myPos.y = busIndicatorHeight;
            myForward = targetTransform.forward;
            // Dropping the vertical part keeps the icon level on the map even when the bus tilts.
            myForward.y = 0;

            transform.position = myPos;
            transform.rotation = Quaternion.LookRotation(myForward);
        }
    }
}
