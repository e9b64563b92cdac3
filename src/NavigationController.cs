/*
 * Guides the player along a route over the NavPoint graph, using PathFounder for shortest paths.
 * It shows a marker prefab on the next point and an arrow prefab under the main camera pointing at
 * it, and it advances as the player enters points. StartTracking stitches together the paths
 * between successive requested points, arms every NavPoint with OnReachedPoint and places both
 * helpers. OnReachedPoint then trims or recomputes the remaining path until reaching the last
 * point ends tracking. EndTracking destroys the helpers and disarms the points.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Construction
{
    public class NavigationController : Singleton<NavigationController>
    {
        private NavPoint[] navPoints;
        [SerializeField]
        private GameObject markerPrefab;
        [SerializeField]
        private GameObject arrowPrefab;
        public NavPoint[] debugPath;

        public List<NavPoint> currentPath = new List<NavPoint>();

        public List<NavPoint> debugPathPoints = new List<NavPoint>();

        private PathFounder pathFounder = new PathFounder();

        private GameObject currentMarker;
        private GameObject arrow;

        private void Awake()
        {
            // Only child points are collected here; StartTracking later replaces this array with
            // every NavPoint in the scene.
            navPoints = GetComponentsInChildren<NavPoint>();
        }

        private void Start()
        {
            pathFounder.RefreshGraph(navPoints);
        }

        public void StartTrackingFree(Transform startPoint, Transform finishPoint)
        {
            List<NavPoint> resultPoints = new List<NavPoint>();
            // Nearest points are chosen from navPoints as it stands before StartTracking refreshes
            // it.
            resultPoints.Add(GetNearPoint(startPoint));
            resultPoints.Add(GetNearPoint(finishPoint));

            StartTracking(resultPoints);
        }

        public void StartTrackingFree(List<Transform> pathFreePoints)
        {
            List<NavPoint> resultPoints = new List<NavPoint>();
            foreach (var pathFreePoint in pathFreePoints)
            {
                resultPoints.Add(GetNearPoint(pathFreePoint));
            }

            StartTracking(resultPoints);
        }

        public void StartTracking(List<NavPoint> pathPoints)
        {
            navPoints = FindObjectsOfType<NavPoint>();
            pathFounder.RefreshGraph(navPoints);
            currentPath = new List<NavPoint>();
            List<NavPoint> foundList;
            // Each segment is the shortest path between consecutive requested points; with fewer
            // than two points the loop never runs and the path stays empty.
            for (int i = 1; i < pathPoints.Count; i++)
            {
                pathFounder.FoundPath(pathPoints[i - 1], pathPoints[i], out foundList);
                if (foundList == null)
                {
                    currentPath = null;
                    break;
                }

                // Every segment but the last drops its final point, because that point opens the
                // next segment. Example: [A,B,C] and [C,D] join as [A,B,C,D].
                currentPath.AddRange(foundList.GetRange(0, foundList.Count - (i == pathPoints.Count - 1 ? 0 : 1)));
            }

            if (currentPath == null)
            {
                Debug.LogError("Navigation tracking not avaliable! Read debug logs for more info.");
                // A route tracked before no longer reports reaching, as there is no path to follow.
                foreach (NavPoint point in navPoints)
                {
                    point.ClearReachedFunction();
                }
                return;
            }
            foreach (NavPoint point in navPoints)
            {
                // Every point in the scene reports, not just those on the path, so stepping off
                // the route still reaches OnReachedPoint and can trigger a recompute.
                point.SetPlayerReachedFunction(OnReachedPoint, "Player");
            }
            UpdateHelper();
            UpdateArrow();
        }

        public void EndTracking()
        {
            if (currentMarker != null)
            {
                GameObject.DestroyObject(currentMarker);
            }
            if (arrow != null)
            {
                GameObject.DestroyObject(arrow);
            }

            // currentPath is null if tracking failed earlier.
            currentPath?.Clear();
            foreach (NavPoint point in navPoints)
            {
                point.ClearReachedFunction();
            }
        }

        private void UpdateHelper()
        {
            if (currentMarker == null)
            {
                currentMarker = GameObject.Instantiate(markerPrefab);
            }

            if (currentMarker != null && currentPath != null && currentPath.Count > 0)
            {
                // The marker stands on the first remaining path point.
                currentMarker.transform.position = currentPath[0].transform.position;
            }
        }

        private void UpdateArrow()
        {
            if (arrow == null)
            {
                arrow = GameObject.Instantiate(arrowPrefab);
                // Parented to the camera with its local pose kept, so it travels with the view
                // while NavigationArrow sets its world rotation.
                arrow.transform.SetParent(Camera.main.transform, false);
            }

            if (arrow != null && currentPath != null && currentPath.Count > 0)
            {
                arrow.GetComponent<NavigationArrow>().UpdateTarget(currentPath[0].transform);
            }
        }

        private void OnReachedPoint(NavPoint point)
        {
            // The path's last point is the destination; reaching it ends tracking, which also
            // disarms all points.
            if (point == currentPath.Last())
            {
                Debug.Log("Reached to destination point! End tracking.");
                EndTracking();
            }
            else
            {
                int reachedIndex = currentPath.FindIndex((navPoint) => navPoint == point);
                // A point not on the remaining path means the player left the route. A fresh path
                // from that point to the destination replaces the rest, minus its first entry,
                // which is the point already reached. If no path is found, the old path is kept.
                if (reachedIndex == -1)
                {
                    List<NavPoint> foundPath;
                    pathFounder.FoundPath(point, currentPath.Last(), out foundPath);
                    if (foundPath != null)
                    {
                        currentPath = foundPath;
                        currentPath.RemoveAt(0);
                    }
                }
                else if (currentPath.Count > 1)
                {
                    // Drops everything up to and including the reached point. Example: with
                    // [A,B,C,D] and B reached, two entries go, leaving [C,D], and the marker and
                    // arrow move to C.
                    currentPath.RemoveRange(0, reachedIndex + 1);
                }

                UpdateHelper();
                UpdateArrow();
            }
        }

        /// <summary>
        /// Linear scan by straight-line distance: the first point wins ties, and with no points the
        /// result is null.
        /// </summary>
        private NavPoint GetNearPoint(Transform currentTransform)
        {
            NavPoint refNavPoint = null;
            float minDistance = float.MaxValue;
            foreach (NavPoint point in navPoints)
            {
                float dist = Vector3.Distance(currentTransform.position, point.transform.position);
                if (dist < minDistance)
                {
                    minDistance = dist;
                    refNavPoint = point;
                }
            }

            return refNavPoint;
        }
    }
}
