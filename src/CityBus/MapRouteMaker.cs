/*
 * Draws a route on the map as a trail of arrows spaced evenly along a path of points. Start builds
 * a pool of 100 arrows from the CityBus/Map_Arrow resource and registers this maker with
 * MapSignalManager. UpdateRoute samples points along the given positions, places one pooled arrow
 * on each point, hides the rest and turns each arrow toward the next one. A route that needs more
 * than 100 points is cut at 100.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CityBus
{
    public class MapRouteMaker : MonoBehaviour
    {
        public Transform[] routeMarkers;

        private int routeMarkersLength;

        private List<Vector3> routePositions = new List<Vector3>();

        private void Start()
        {
            // The pool size is fixed here and replaces any inspector array.
            routeMarkersLength = 100;
            routeMarkers = new Transform[routeMarkersLength];

            for (int i = 0; i < routeMarkersLength; i++)
            {
                routeMarkers[i] = InstantiateRoutemarker().transform;
            }
            MapSignalManager.instance.mapRouteMaker = this;
        }

        public void UpdateRoute(Vector3[] newPositions)
        {
            UpdateRoutePositions(newPositions);
            CreateRoute();
            UpdateRotation();
        }

        private void UpdateRoutePositions(Vector3[] newPositions)
        {
            routePositions.Clear();

            bool didThisFinishedNormally = true;
            // The loop starts with the segment from point 0 to point 1 and runs at least once, so
            // fewer than two positions make it index past the end.
            int i = 1;
            int posCount = newPositions.Length;


            for (int j = 0; j < posCount; j++)
            {
                // Arrays are reference types, so this flattens the caller's array to height 540 as
                // well.
                newPositions[j].y = 540f;
            }

            float distMarker = 0.0f;
            float dist = 0.0f;
            // The leftover distance carries over into the next segment. With spacing 9 and
            // segments of 20 and 10, the points fall at 0, 9 and 18 on the first; 27 - 20 = 7
            // carries over, so the second gets a point at 7, and 16 - 10 = 6 carries on. The final
            // endpoint gets a point only if the spacing lands on it exactly.
            while (didThisFinishedNormally)
            {
                dist = Vector3.Distance(newPositions[i], newPositions[i - 1]);
                // The Ray constructor normalizes its direction, so GetPoint measures true distance
                // along the segment.
                Ray ray = new Ray(newPositions[i - 1], newPositions[i] - newPositions[i - 1]);

                while (distMarker < dist)
                {
                    routePositions.Add(ray.GetPoint(distMarker));
                    distMarker += CityConstants.distanceBetween2Markers;
                }
                distMarker-= dist;

                i++;

                if (i >= posCount)
                {
                    didThisFinishedNormally = false;
                }
            }
        }

        private void CreateRoute()
        {
            for (int i = 0; i < routePositions.Count; i++)
            {
                // Past 100 points it logs and stops early, and the later hide loop is skipped.
                if (i < routeMarkersLength)
                {
                    routeMarkers[i].gameObject.SetActive(true);
                    routeMarkers[i].position = routePositions[i];
                }
                else
                {
                    DebugNew.LogError("MapRouteMarker.CreateRoute() only printed " + routeMarkersLength + " / " + routePositions.Count);
                    return;
                }
            }

            // Hides the pooled arrows that this route does not use.
            for (int j = routePositions.Count; j < routeMarkersLength; j++)
            {
                routeMarkers[j].gameObject.SetActive(false);
            }
        }

        private void UpdateRotation()
        {
            for (int i = 0; i < routePositions.Count; i++)
            {
                if (i < routeMarkersLength)
                {
                    // The last marker copies the previous rotation because it has no next marker
                    // to face; so does the last pooled marker of a longer route.
                    if(i == routePositions.Count - 1 || i == routeMarkersLength - 1)
                    {
                        // A route with a single point shows no arrow, because there is nothing for
                        // it to face.
                        if(i == 0) //only 1 active route present
                        {
                            routeMarkers[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            routeMarkers[i].rotation = routeMarkers[i - 1].rotation;
                        }
                    }
                    else
                    {
                        // Faces the next arrow. Two points at the same position would give a zero
                        // direction here.
                        routeMarkers[i].rotation = Quaternion.LookRotation(routeMarkers[i+1].position - routeMarkers[i].position);
                    }
                }
            }
        }

        GameObject InstantiateRoutemarker()
        {
            // The prefab must be found under the path CityBus/Map_Arrow in a Resources folder.
            GameObject routeMarker = (Instantiate(Resources.Load("CityBus/Map_Arrow")) as GameObject);
            routeMarker.SetActive(false);
            // Parents each pooled arrow under this object and starts it hidden until a route uses
            // it.
            routeMarker.transform.SetParent(transform);
            return routeMarker;
        }
    }
}
