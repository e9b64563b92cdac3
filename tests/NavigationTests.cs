/*
 * Tests route finding, route tracking and the guide arrow on five points. A to C runs straight
 * through B or round by the detour, and only the player is placed. Each test first builds the
 * scene in the constructor and lets it run. A route starts with StartTrackingFree or
 * StartTracking; the tests then move the player onto points and check currentPath and the marker
 * and arrow copies. PathFounder is also tested alone: RefreshGraph takes the point list, and
 * FoundPath then returns a route, or null when none exists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Construction.Tests.MachineTests;

namespace Construction.Tests
{
    public class NavigationTests
    {
        private readonly NavigationController navigation;
        private readonly NavPoint a, b, c, detour;
        private readonly Transform player;

        /// <summary>
        /// A to C straight through B, or round by the detour; the player stands short of A.
        /// </summary>
        public NavigationTests()
        {
            Engine.NewScene();
            // The camera stands at x = 10, so an arrow parented to it must face along -x to look
            // at A at the origin.
            new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(10, 0, 0);
            // The tests find the marker and arrow copies by name with the "(Clone)" suffix that
            // Unity adds to instantiated copies.
            navigation = Make<NavigationController>("navigation", ("markerPrefab", new GameObject("marker")), ("arrowPrefab", Make<NavigationArrow>("arrow").gameObject));
            a = Point("A", 0, 0);
            b = Point("B", 0, 10);
            c = Point("C", 0, 20);
            detour = Point("detour", 20, 10);
            // A-B-C is 20 long and A-detour-C is about 44.7 (two legs of √500), so the shortest
            // route goes through B.
            a.navLinks = new[] { b, detour };
            b.navLinks = new[] { c };
            detour.navLinks = new[] { c };
            // The Player tag and the non-trigger collider let the points' trigger spheres tell the
            // player apart from the untagged stranger used later.
            player = new GameObject("player") { tag = "Player" }.AddComponent<SphereCollider>().transform;
            player.position = new Vector3(0, 0, -3);
            Run(0.1f);
        }

        private NavPoint Point(string name, float x, float z)
        {
            var point = Make<NavPoint>(name, ("navLinks", new NavPoint[0]));
            // Every point is a trigger sphere, so a collider moved onto it can register arrival.
            point.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            point.transform.SetParent(navigation.transform, false);
            point.transform.position = new Vector3(x, 0, z);
            return point;
        }

        /// <summary>
        /// The lookup returns null once no loaded object has that name, and the tests read that as
        /// the copy being removed.
        /// </summary>
        private static Transform Find(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);

        private void MoveTo(Transform mover, NavPoint point)
        {
            // The mover is teleported, then one tenth of a second runs so that trigger and
            // controller updates can react.
            mover.position = point.transform.position;
            Run(0.1f);
        }

        [Fact]
        public void TrackingAimsAtTheNextPointAndEndsAtTheDestination()
        {
            navigation.StartTrackingFree(player, c.transform);
            Assert.Equal(new[] { a, b, c }, navigation.currentPath);
            var arrow = Find("arrow(Clone)");
            Assert.Equal(Camera.main.transform, arrow.parent);
            // A marker at z = 0 sits on A, the first point of the route.
            Assert.Equal(0f, Find("marker(Clone)").position.z);
            Run(2f);
            // Forward.x below -0.95 puts the arrow within about 18 degrees of -x, from the camera
            // toward A.
            Assert.True(arrow.forward.x < -0.95f);

            MoveTo(player, a);
            Assert.Equal(new[] { b, c }, navigation.currentPath);
            Assert.Equal(10f, Find("marker(Clone)").position.z);
            // The stranger is untagged, so its arrival at C must leave the route unchanged.
            MoveTo(new GameObject("stranger").AddComponent<SphereCollider>().transform, c);
            Assert.Equal(new[] { b, c }, navigation.currentPath);

            MoveTo(player, b);
            MoveTo(player, c);
            Assert.Empty(navigation.currentPath);
            Assert.Null(Find("arrow(Clone)"));
            Assert.Null(Find("marker(Clone)"));
        }

        [Fact]
        public void PlayerOffTheRouteGetsANewRouteFromThere()
        {
            navigation.StartTrackingFree(player, c.transform);
            MoveTo(player, detour);
            // The detour links only to C, so the new route from there is just C.
            Assert.Equal(new[] { c }, navigation.currentPath);
        }

        [Fact]
        public void TrackingThatFailsAfterARouteLeavesNoReachingBehindAndCanBeEnded()
        {
            navigation.StartTrackingFree(player, c.transform);
            // C has no links, so no route leads from C to A and currentPath becomes null. Moving
            // the player and EndTracking must still work afterwards.
            navigation.StartTracking(new List<NavPoint> { c, a });
            Assert.Null(navigation.currentPath);
            MoveTo(player, a);
            navigation.EndTracking();
            Assert.Null(Find("arrow(Clone)"));
        }

        [Fact]
        public void PathFounderFindsTheShortestOneWayRouteAndLeavesOutLinksOutsideTheGraph()
        {
            var b2 = Point("B2", 0, 15);
            b.navLinks = new[] { b2 };
            b2.navLinks = new[] { c };
            // Neither the "outside" point, which is left out of the graph, nor the null entry can
            // be found. Each logs one "Linked node not found", which gives the count of 2.
            a.navLinks = new[] { b, detour, Point("outside", 0, 5), null };
            var founder = new PathFounder();
            var stdout = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            founder.RefreshGraph(new[] { a, b, b2, c, detour });
            Console.SetOut(stdout);
            Assert.Equal(2, log.ToString().Split("Linked node not found").Length - 1);

            List<NavPoint> path;
            founder.FoundPath(a, c, out path);
            // B2 lies on the line between B and C, so A-B-B2-C is still 20 long.
            Assert.Equal(new[] { a, b, b2, c }, path);
            founder.FoundPath(c, a, out path);
            // Links run one way and C has none, so no route returns to A.
            Assert.Null(path);
        }

        [Fact]
        public void ArrowTurnsTowardItsTargetAtMost80DegreesASecond()
        {
            var arrow = Make<NavigationArrow>("arrow");
            var target = new GameObject("target").transform;
            target.position = new Vector3(10, 0, 0);
            arrow.UpdateTarget(target);
            Engine.Frame(0.5f);
            Vector3 forward = arrow.transform.forward;
            // At 80 degrees a second, half a second turns 40 degrees of the 90 degrees toward the
            // target at +x.
            Assert.Equal(40f, MathF.Atan2(forward.x, forward.z) * 180f / MathF.PI, 2);
            Assert.Equal(MathF.Sin(10f * MathF.PI / 180f), forward.y, 3);
        }
    }
}
