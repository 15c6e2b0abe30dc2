/*
 * Marks the active bus stop on the map. CityBusStandsManager moves it onto the stop, and it blinks
 * its renderer, shown for 1 second and hidden for 0.33 seconds.
 */
using UnityEngine;
using System.Collections;

namespace CityBus
{
    public class MapBusStopIndicator : MonoBehaviour
    {
        public MeshRenderer indicatorMeshRenderer;

        private void Start()
        {
            // Overwrites any inspector value with the first mesh renderer in this object or its
            // children.
            indicatorMeshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            StartCoroutine(StartBlinking());
        }

        public void UpdateBusStopIndicatorPos(Transform busStopTransform)
        {
            transform.position = busStopTransform.position;
            transform.rotation = busStopTransform.rotation;
        }

        IEnumerator StartBlinking()
        {
            // Waits one frame before the first toggle.
            yield return null;

            while(true)
            {
                // Flips visibility first, then waits according to the new state.
                indicatorMeshRenderer.enabled = !indicatorMeshRenderer.enabled;
                if(indicatorMeshRenderer.enabled == true)
                {
                    yield return new WaitForSeconds(1.0f);
                }
                else
                {
                    yield return new WaitForSeconds(0.33f);
                }
            }
        }
    }
}
