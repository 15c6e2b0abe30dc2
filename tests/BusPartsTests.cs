/*
 * Checks four bus parts on their own: a centre touch handing the camera from following to
 * orbiting, the seat picker and its walking paths, the two doors swinging together, and the random
 * bag choice. Each test builds its objects, advances simulated time through Host, then asserts on
 * component state, so the numbers in the asserts are the timing and geometry the game code must
 * keep.
 */
using System.Linq;
using CityBus;
using UnityEngine;
using Xunit;

public class BusPartsTests : SceneTest
{
    [Fact]
    public void ACentreTouchTakesTheCameraUntilFourIdleSeconds()
    {
        GameObject rig = new GameObject("CameraRig");
        EVP.VehicleCameraController follow = rig.AddComponent<EVP.VehicleCameraController>();
        follow.target = new GameObject("Bus").transform;
        rig.AddComponent<MouseOrbit>();
        Host.Frame();

        // A touch away from the centre must leave following on; only the touch at (640, 360) is
        // expected to turn it off.
        Host.SetTouches(new Touch { position = new Vector2(100f, 100f) });
        Host.Frame();
        Assert.True(follow.enabled);

        Host.SetTouches(new Touch { position = new Vector2(640f, 360f) });
        Host.Frame();
        Assert.False(follow.enabled);
        // Three seconds of a still touch, then five of a moving one: following is still off eight
        // seconds in, so a moving touch keeps the four-second idle limit from running out.
        Host.Run(3f);
        Host.SetTouches(new Touch { position = new Vector2(640f, 360f), deltaPosition = new Vector2(5f, 0f) });
        Host.Run(5f);
        Assert.False(follow.enabled);

        // With no touches the idle time counts again; following is still off at 3.9 s and back by
        // 4.1 s, bracketing the four-second limit.
        Host.SetTouches();
        Host.Run(3.9f);
        Assert.False(follow.enabled);
        Host.Run(0.2f);
        Assert.True(follow.enabled);
    }

    [Fact]
    public void SeatsAreTakenFromTheFrontAndReachedThroughTheAisle()
    {
        CityBusLevelScene scene = CityBusLevelScene.Build();
        CityBusSeatsHandler seats = scene.seats;
        CityBusSeat[] row0 = seats.allRows[0].seatsInRow, row1 = seats.allRows[1].seatsInRow;
        // Seats fill from the front, so filling row 0 seat 0 moves the pick to its neighbour; in
        // this layout the right pick comes from row 1 and the left pick from row 0.
        Assert.Same(row0[0], seats.GetAVacantSeatFromFront());
        row0[0].isFilled = true;
        Assert.Same(row0[1], seats.GetAVacantSeatFromFront());
        Assert.Same(row1[0], seats.GetAVacantRightSeat());
        Assert.Same(row0[1], seats.GetAVacantLeftSeat());
        Assert.Same(row1[1].transform, seats.allRows[1].GetLastSeatTransform());

        Transform row = seats.allRows[1].transform;
        // The path in goes row parent, row, seat; the path out goes row, row parent, then ends at
        // the conductor's third door-to-aisle point.
        Assert.Equal(new[] { row.parent.position, row.position, row1[1].transform.position }, seats.GetPathToSeat(row1[1]));
        Assert.Equal(new[] { row.position, row.parent.position, scene.conductor.doorToAislePositions[2].position }, seats.GetPathFromSeat(row1[1]));

        foreach (CityBusSeat seat in seats.allRows.SelectMany(r => r.seatsInRow))
        {
            seat.isFilled = true;
        }
        // With every seat in every row filled, all three pickers give null.
        Assert.Null(seats.GetAVacantSeatFromFront());
        Assert.Null(seats.GetAVacantRightSeat());
        Assert.Null(seats.GetAVacantLeftSeat());
    }

    [Fact]
    public void BothDoorsSwingOpenAndShutInASecond()
    {
        CityBusLevelScene scene = CityBusLevelScene.Build();
        scene.frontDoor.SetOpenState(true);
        Host.Run(0.5f);
        // The rear door follows the front door's state; halfway through its swing from 0 toward
        // 270 (that is -90) it sits between 300 and 330 degrees.
        Assert.InRange(scene.rearDoor.transform.localEulerAngles.y, 300f, 330f);
        Host.Run(0.6f);
        Assert.True(scene.frontDoor.IsOpened() && scene.rearDoor.IsOpened());
        Assert.Equal(270f, scene.frontDoor.transform.localEulerAngles.y, 2);
        Assert.Equal(270f, scene.rearDoor.transform.localEulerAngles.y, 2);

        // Closing reverses the swing, and 1.1 s brings both doors back to 0.
        scene.frontDoor.SetOpenState(false);
        Host.Run(1.1f);
        Assert.False(scene.rearDoor.IsOpened());
        Assert.Equal(0f, scene.frontDoor.transform.localEulerAngles.y, 2);
        Assert.Equal(0f, scene.rearDoor.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void ExactlyOneBagIsShown()
    {
        ChooseBag bags = Make<ChooseBag>("Passenger");
        bags.allBags = Enumerable.Range(0, 3).Select(i => new GameObject("Bag" + i)).ToArray();
        Host.Frame();
        // Of the three bags, one is active after the first frame and the rest stay hidden.
        Assert.Single(bags.allBags, bag => bag.activeSelf);
    }
}
