/*
 * Checks the minimap: the arrow route from the bus to the active stand over the scene's road grid,
 * arrow spacing and the hundred-arrow cap, and the bus and stop markers. Arrows() returns the
 * positions of active route markers only, so a route's length is its count of visible arrows.
 */
using System.Linq;
using CityBus;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
    readonly CityBusLevelScene scene;

    public MapTests()
    {
        scene = CityBusLevelScene.Build();
    }

    Vector3[] Arrows()
    {
        return scene.route.routeMarkers.Where(marker => marker.gameObject.activeSelf).Select(marker => marker.position).ToArray();
    }

    [Fact]
    public void RouteRunsThroughTheJunctionsToTheActiveStand()
    {
        // After the start, activating the second stand and waiting 0.6 s lets the route refresh.
        Host.Run(1.1f);
        scene.standsManager.ActivateBusStand(1);
        Host.Run(0.6f);

        // Bus at the start heading north, stand on the road east from the north junction: 100 + 50 units.
        Vector3[] arrows = Arrows();
        Assert.Equal(17, arrows.Length);
        Assert.All(arrows, arrow => Assert.Equal(540f, arrow.y));
        // All arrows sit at height 540; the second is 9 ahead, arrow 12 turns east at the north
        // junction, and the last two face the same way.
        Near(new Vector3(0f, 540f, 9f), arrows[1]);
        Near(new Vector3(8f, 540f, 100f), arrows[12]);
        Near(Vector3.forward, scene.route.routeMarkers[0].forward);
        Near(Vector3.right, scene.route.routeMarkers[12].forward);
        Near(scene.route.routeMarkers[15].forward, scene.route.routeMarkers[16].forward);
    }

    [Fact]
    public void RouteIsAStraightLineOnTheStandsOwnRoad()
    {
        Host.Run(1.1f);
        Vector3[] arrows = Arrows();
        // A stand on the bus's own road gives five arrows along x = 0, the last 36 ahead.
        Assert.Equal(5, arrows.Length);
        Assert.All(arrows, arrow => Assert.Equal(0f, arrow.x, 3));
        Near(new Vector3(0f, 540f, 36f), arrows[4]);
    }

    [Fact]
    public void RouteTakesTheFewestJunctions()
    {
        Host.Run(1.1f);
        // Heading west on the south road: the route turns north at the south-west junction, not back east.
        scene.bus.transform.position = new Vector3(50f, 0f, -50f);
        scene.bus.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        scene.map.UpdateBusStandTransform(scene.stands[1].transform);
        Host.Run(0.6f);

        Vector3[] arrows = Arrows();
        // No arrow east of x = 50 shows the route did not double back east.
        Assert.Equal(28, arrows.Length);
        Near(new Vector3(0f, 540f, -46f), arrows[6]);
        Near(new Vector3(43f, 540f, 100f), arrows[27]);
        Assert.DoesNotContain(arrows, arrow => arrow.x > 50f);
    }

    [Fact]
    public void ArrowsAreSpacedEvenlyAcrossCornersAndCappedAtOneHundred()
    {
        Host.Run(0.1f);
        // Spacing runs along the path across the corner: 40 units hold arrows at 0, 9, 18, 27 and
        // 36, so arrow 3 is 7 up the second leg; 5 units give none, and 1000 would need 112 arrows
        // and are capped at 100 with a log line.
        scene.route.UpdateRoute(new[] { Vector3.zero, new Vector3(20f, 0f, 0f), new Vector3(20f, 0f, 20f) });
        Vector3[] arrows = Arrows();
        Assert.Equal(5, arrows.Length);
        Near(new Vector3(18f, 540f, 0f), arrows[2]);
        Near(new Vector3(20f, 540f, 7f), arrows[3]);

        scene.route.UpdateRoute(new[] { Vector3.zero, new Vector3(5f, 0f, 0f) });
        Assert.Empty(Arrows());

        scene.route.UpdateRoute(new[] { Vector3.zero, new Vector3(0f, 0f, 1000f) });
        Assert.Equal(100, Arrows().Length);
        Assert.Contains("MapRouteMarker.CreateRoute() only printed 100 / 112", logs);
        Near(Vector3.forward, scene.route.routeMarkers[99].forward);
        NoExceptions();
    }

    [Fact]
    public void MapMarkersFollowTheBusAndBlinkOnTheStand()
    {
        Host.Run(0.6f);
        scene.bus.transform.position = new Vector3(5f, 2f, 7f);
        scene.bus.transform.rotation = Quaternion.Euler(20f, 30f, 0f);
        Host.Frame();
        // The bus marker ends at (5, 545, 7) and keeps only the 30-degree yaw, dropping the
        // 20-degree pitch.
        Near(new Vector3(5f, 545f, 7f), scene.mapBusIndicator.transform.position);
        Near(new Vector3(0f, 30f, 0f), scene.mapBusIndicator.transform.eulerAngles);

        Near(scene.stands[0].transform.position, scene.mapStopIndicator.transform.position);
        MeshRenderer marker = scene.mapStopIndicator.indicatorMeshRenderer;
        // The stop marker blinks: off within 1.1 s and on again within 0.4 s, then on for 0.9 to
        // 1.1 s and off for under 0.3 s.
        Assert.True(Host.RunUntil(() => !marker.enabled, 1.1f) && Host.RunUntil(() => marker.enabled, 0.4f));
        Host.Run(0.9f);
        Assert.True(marker.enabled);
        Host.Run(0.2f);
        Assert.False(marker.enabled);
        Host.Run(0.3f);
        Assert.True(marker.enabled);
    }
}
