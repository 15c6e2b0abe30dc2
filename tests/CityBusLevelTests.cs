/*
 * Plays a fully built level through its rules: first-stand activation, stopping to exchange
 * passengers and earn coins, completion on the last stand with unlock and star saving, the
 * park-straight check, crash and signal fines, running out of fuel and reviving, HUD fast-forward
 * and respawn, conductor queues, the bus's outer walking points and stand seating. Most tests
 * first run about a second so the delayed first stand activation has happened before they act.
 * Assertions read state straight from scene components, UserPrefs and PlayerPrefs.
 */
using System.Linq;
using CityBus;
using UnityEngine;
using Xunit;

public class CityBusLevelTests : SceneTest
{
    readonly CityBusLevelScene scene;

    public CityBusLevelTests()
    {
        // xUnit creates a new instance for each fact, so every test starts from its own freshly
        // built scene.
        scene = CityBusLevelScene.Build();
    }

    GameManager.GameState State { get { return scene.gameManager.GetCurrentGameState(); } }

    [Fact]
    public void LevelStartActivatesTheFirstStand()
    {
        // The first stand becomes active between 0.4 s and 0.6 s after the build; before that no
        // stand is active.
        Host.Run(0.4f);
        Assert.Null(scene.standsManager.currentActiveBusStand);
        Host.Run(0.2f);

        CityBusStand stand = scene.stands[0];
        Assert.Same(stand, scene.standsManager.currentActiveBusStand);
        Assert.True(stand.GetComponent<BoxCollider>().enabled);
        Assert.False(scene.stands[1].GetComponent<BoxCollider>().enabled);
        // Activation moves the shelter under the active stand.
        Assert.Same(stand.transform, GameObject.Find("Shelter").transform.parent);
        Assert.True(stand.standIndication.activeSelf && stand.arrow.activeSelf);
        // Two waiting passengers are spawned under the stand, each holding one waiting seat.
        Assert.Equal(2, stand.GetComponentsInChildren<PersonController>().Length);
        Assert.Equal(2, stand.passengerWaitingTransforms.Count(seat => seat.isOccupied));
        Assert.Equal("Start", scene.stopIndicator.stop1Label.text);
        Assert.Equal("Market", scene.stopIndicator.stop2Label.text);
        Near(stand.transform.position, scene.mapStopIndicator.transform.position);
        Assert.True(scene.levelDirections.activeSelf);
        // Unity's overloaded null check also treats a destroyed object as null.
        Assert.True(scene.otherDirections == null);
    }

    [Fact]
    public void BusStopLetsPassengersOffAndOn()
    {
        Host.Run(1f);
        // Drive up to the active stand; the extra frame lets the stop logic run.
        Assert.True(scene.DriveToActiveStand(10f, 30f));
        Host.Frame();

        // While stopped, the bus is frozen, the rear door is open, following is off and the camera
        // sits at the stand's camera point.
        Assert.True(scene.busBody.isKinematic);
        Assert.True(scene.rearDoor.IsOpened());
        Assert.True(scene.busStructure.enabled);
        Assert.True(scene.forwardButton.activeSelf);
        Assert.False(scene.respawnButton.activeSelf);
        Assert.False(scene.followCamera.enabled);
        Near(scene.stands[0].cameraPosTransform.position, Camera.main.transform.position);
        Assert.False(scene.stands[0].standIndication.activeSelf);
        Assert.Equal(BusStopIndicationState.Stop2, scene.stopIndicator.currentIndicationState);

        // RunUntil is given up to 60 s of simulated time; the stop counts as over once the front
        // door has closed.
        Assert.True(Host.RunUntil(() => !scene.frontDoor.IsOpened(), 60f));
        Assert.Equal(400, UserPrefs.totalCoins);
        Assert.StartsWith("+200", scene.coins.coinsMessageLabel.text);
        Assert.Equal("X 2", scene.passengerCountLabel.text);
        Assert.True(scene.seats.allRows[0].seatsInRow.All(seat => seat.isFilled));
        Assert.All(scene.conductor.allPersons, person => Assert.Equal(PassengerStatus.SittingOnSeat, person.passengerStatus));
        Assert.True(scene.followCamera.enabled);
        // A zero local position puts the camera back on its rig after the stand view.
        Near(Vector3.zero, Camera.main.transform.localPosition);
        Assert.False(scene.busBody.isKinematic);
        Assert.Same(scene.stands[1], scene.standsManager.currentActiveBusStand);

        // At the second stand the two riders get off to its seats before one waiting passenger boards.
        PersonController[] riders = scene.conductor.allPersons.ToArray();
        Assert.True(scene.DriveToActiveStand(10f, 30f));
        Assert.True(Host.RunUntil(() => !scene.frontDoor.IsOpened(), 60f));
        foreach (PersonController rider in riders)
        {
            Assert.Equal(PassengerStatus.RandomWalk, rider.passengerStatus);
            Assert.Null(rider.transform.parent);
            // Each former rider is detached from the bus, stands within 0.5 units of its assigned
            // seat, and that seat belongs to the second stand.
            Assert.True(Vector3.Distance(rider.transform.position, rider.busStandSeat.transform.position) < 0.5f);
            Assert.Contains(rider.busStandSeat, scene.stands[1].passengerWaitingTransforms);
        }
        Assert.Equal("X 3", scene.passengerCountLabel.text);
        // The second stop adds 200 coins, 400 to 600, and one more passenger, X 2 to X 3.
        Assert.Equal(600, UserPrefs.totalCoins);
        NoExceptions();
    }

    [Fact]
    public void PassingTheLastStandCompletesTheLevel()
    {
        Host.Run(1f);
        // Index 1 makes the next activation pass the last stand; the level is still in gameplay at
        // 0.9 s and complete by 1.1 s.
        scene.levelManager.currentActiveStandIndex = 1;
        scene.levelManager.ActivateNextBusStand();
        Host.Run(0.9f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Host.Run(0.2f);

        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);
        Assert.True(scene.soundManager.stateSounds[(int)GameManager.SoundState.LEVELSUCCESSSOUND].isPlaying);
        Assert.True(scene.gameManager.stateScreens[(int)GameManager.GameState.LEVELCOMPLETE].activeSelf);
        Assert.True(scene.bus.GetComponent<EVP.VehicleAudio>().muted);
        Assert.True(scene.busBody.isKinematic);
        Assert.False(scene.hud.activeSelf);
        Assert.False(scene.stands[0].GetComponent<BoxCollider>().enabled);
        // Level one is unlocked up to 2 and given 3 stars, and the unlock array is also saved as
        // the comma-joined string "2,0".
        Assert.Equal(2, UserPrefs.unlockLevelsArrays[0]);
        Assert.Equal(3, UserPrefs.starsAgainstLevel[0]);
        Assert.Equal("2,0", PlayerPrefs.GetString("unlockLevelsArrays"));
    }

    [Fact]
    public void OnlyTheHighestLevelUnlocksTheNextAndSixteenIsTheLast()
    {
        // With level 5 already unlocked, finishing level 1 leaves the unlock at 5, so only the
        // highest unlocked level raises it; stars are still written.
        UserPrefs.unlockLevelsArrays[0] = 5;
        CompleteLevel(scene);
        Assert.Equal(5, UserPrefs.unlockLevelsArrays[0]);
        Assert.Equal(3, UserPrefs.starsAgainstLevel[0]);

        // Host.Clear removes the first scene so a second level can be built fresh.
        Host.Clear();
        CityBusLevelScene lastLevel = CityBusLevelScene.Build();
        // Level 16 completed keeps the unlock at 16 rather than 17 and sets currentEpisode to 1;
        // its stars go to index 15, level n using index n - 1.
        UserPrefs.currentLevel = UserPrefs.unlockLevelsArrays[0] = 16;
        CompleteLevel(lastLevel);
        Assert.Equal(16, UserPrefs.unlockLevelsArrays[0]);
        Assert.Equal(1, UserPrefs.currentEpisode);
        Assert.Equal(3, UserPrefs.starsAgainstLevel[15]);
    }

    /// <summary>
    /// Uses the same shortcut as the completion test, with 1.1 s covering the completion delay.
    /// </summary>
    static void CompleteLevel(CityBusLevelScene level)
    {
        Host.Run(1f);
        level.levelManager.currentActiveStandIndex = 1;
        level.levelManager.ActivateNextBusStand();
        Host.Run(1.1f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, level.gameManager.GetCurrentGameState());
    }

    /// <summary>
    /// Puts the bus 10 units along the stand's local forward axis, turned 90 degrees from the stand
    /// plus yaw, so yaw is the parking error.
    /// </summary>
    void PlaceBusAtStand(float yaw)
    {
        Transform stand = scene.stands[0].transform;
        scene.bus.transform.position = stand.TransformPoint(new Vector3(0f, 0f, 10f));
        scene.bus.transform.rotation = stand.rotation * Quaternion.Euler(0f, 90f + yaw, 0f);
    }

    [Fact]
    public void ABusStoppedAskewGetsTheParkStraightPopup()
    {
        Host.Run(1f);
        PlaceBusAtStand(20f);
        Host.Run(0.1f);
        // At 20 degrees off, the popup shows and the doors stay shut, still so 2.1 s later; at 10
        // degrees the door opens next frame, so the allowed skew lies between 10 and 20 degrees.
        Assert.True(scene.parkStraightPopup.activeSelf);
        Assert.False(scene.frontDoor.IsOpened());
        Host.Run(2.1f);
        Assert.True(scene.parkStraightPopup.activeSelf);

        PlaceBusAtStand(10f);
        Host.Frame();
        Assert.True(scene.frontDoor.IsOpened());
    }

    [Fact]
    public void AHardCrashIsFinedAndALightBumpIsNot()
    {
        Host.Run(1f);
        // A BusHurdle box 6 units ahead is hit within 0.2 s at speed 5, costing 10 coins and
        // putting sparks near the contact point at z 5.5 that stop within 2 s.
        BoxCollider hurdle = Make<BoxCollider>("Hurdle");
        hurdle.tag = "BusHurdle";
        hurdle.transform.position = new Vector3(0f, 1f, 6f);
        scene.busBody.velocity = new Vector3(0f, 0f, 5f);
        Host.Run(0.2f);

        Assert.Equal(-10, UserPrefs.totalCoins);
        Assert.Equal("-10 bumped", scene.coins.coinsMessageLabel.text);
        Assert.True(scene.soundManager.carCrashSound.isPlaying);
        Assert.True(scene.crashSparks.isPlaying);
        Near(new Vector3(0f, 1f, 5.5f), scene.crashSparks.transform.position, 0.1f);
        Host.Run(2f);
        Assert.False(scene.crashSparks.isPlaying);

        // A TrafficCar hit at speed 2 leaves the total at -10, so no fine is charged for it.
        BoxCollider car = Make<BoxCollider>("Car");
        car.tag = "TrafficCar";
        car.transform.position = scene.bus.transform.position + new Vector3(0f, 1f, 6f);
        scene.busBody.velocity = new Vector3(0f, 0f, 2f);
        Host.Run(1f);
        Assert.Equal(-10, UserPrefs.totalCoins);
    }

    [Fact]
    public void CrossingASignalTheWrongWayIsFinedOnce()
    {
        // Two trigger signals on the bus's path, the first tilted +90 on X and the second -90; at
        // speed 10 for 3 s the bus passes both, and only the first fines and is destroyed.
        SignalBreak red = Make<SignalBreak>("Signal");
        red.transform.position = new Vector3(0f, 1f, 10f);
        red.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        red.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        SignalBreak green = Make<SignalBreak>("OtherWay");
        green.transform.position = new Vector3(0f, 1f, 20f);
        green.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
        green.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        scene.busBody.velocity = new Vector3(0f, 0f, 10f);
        Host.Run(3f);

        Assert.Equal(-10, UserPrefs.totalCoins);
        Assert.Equal("-10 traffic signal violation", scene.coins.coinsMessageLabel.text);
        Assert.True(red == null && red.GetComponent<BoxCollider>() == null);
        Assert.True(green != null);
    }

    [Fact]
    public void FuelRunsOutOnceUntilRevived()
    {
        // With 2 seconds allowed, time runs out between 1.9 and 2.1 s, and a LevelFail call
        // afterwards must not replace the out-of-time state.
        scene.levelManager.currentLevel.totalTimeAllowed = 2;
        Host.Run(1.9f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Host.Run(0.2f);
        Assert.Equal(GameManager.GameState.LEVELOUTOFTIME, State);
        Assert.True(scene.soundManager.stateSounds[(int)GameManager.SoundState.LEVELFAILSOUND].isPlaying);
        Assert.False(scene.hud.activeSelf);
        Assert.True(scene.busBody.isKinematic);
        scene.levelManager.LevelFail();
        Assert.Equal(GameManager.GameState.LEVELOUTOFTIME, State);

        // Revive returns to gameplay; after the helper's 0.6 s and 0.9 s more, ReviveWithHalfFuel
        // gives a clock that runs out between 0.9 and 1.1 s, half of the 2 s allowance.
        scene.levelManager.Revive();
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Assert.True(scene.hud.activeSelf);
        AssertBusDrivesAndDotsLightInTurn();
        Host.Run(0.9f);
        scene.levelManager.ReviveWithHalfFuel();
        Host.Run(0.9f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Host.Run(0.2f);
        Assert.Equal(GameManager.GameState.LEVELOUTOFTIME, State);
    }

    [Fact]
    public void LevelFailCrashesOnce()
    {
        Host.Run(1f);
        // Once crashed, a later OutofTime call leaves the state at CRASHED and only the crash
        // screen shows.
        scene.levelManager.LevelFail();
        scene.levelManager.OutofTime();

        Assert.Equal(GameManager.GameState.CRASHED, State);
        Assert.True(scene.bus.GetComponent<EVP.VehicleAudio>().muted);
        Assert.False(scene.hud.activeSelf);
        Assert.True(scene.gameManager.stateScreens[(int)GameManager.GameState.CRASHED].activeSelf);
        Assert.False(scene.gameManager.stateScreens[(int)GameManager.GameState.LEVELOUTOFTIME].activeSelf);

        scene.levelManager.ReviveWithHalfFuel();
        AssertBusDrivesAndDotsLightInTurn();
    }

    /// <summary>
    /// Checks the bus can drive again and the lit stop-indicator dot moves one place within 0.6 s,
    /// wrapping from the fourth dot back to the first.
    /// </summary>
    void AssertBusDrivesAndDotsLightInTurn()
    {
        Assert.False(scene.busBody.isKinematic);
        Assert.False(scene.bus.GetComponent<EVP.VehicleAudio>().muted);
        BusStopIndicatorHandler indicator = scene.stopIndicator;
        int Lit() { return System.Array.FindIndex(indicator.busStopDots, dot => dot.color.Equals(indicator.indicationColor)); }
        int first = Lit();
        Host.Run(0.6f);
        Assert.Equal((first + 1) % 4, Lit());
    }

    [Fact]
    public void HudButtonsFastForwardTheStopAndRespawnTheBus()
    {
        Host.Run(1f);
        Assert.True(scene.DriveToActiveStand(10f, 30f));
        // Forward speeds up time, so the stop must end within 10 s of simulated time; afterwards
        // timeScale is back to 1 and the forward button gives way to respawn.
        scene.hudMenu.Forward();
        Assert.True(Time.timeScale > 1f);
        Assert.True(Host.RunUntil(() => !scene.frontDoor.IsOpened(), 10f));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(scene.forwardButton.activeSelf);
        Assert.True(scene.respawnButton.activeSelf);

        // Tilt the bus and set it moving so Respawn must reset position, heading and both
        // velocities.
        scene.bus.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        scene.busBody.velocity = Vector3.one;
        scene.busBody.angularVelocity = Vector3.one;
        scene.hudMenu.Respawn();
        Near(scene.busSpawn.transform.position, scene.bus.transform.position);
        Near(scene.busSpawn.transform.forward, scene.bus.transform.forward);
        Near(Vector3.zero, scene.busBody.velocity + scene.busBody.angularVelocity);
    }

    [Fact]
    public void ConductorQueuesOnlyRegisteredPersonsOnce()
    {
        PersonController person = Make<PersonController>("Person");
        // Queuing an unregistered person fails and a second registration fails; queuing to board
        // twice succeeds both times yet leaves one entry, and unregistering empties both queues so
        // further removals fail.
        Assert.False(scene.conductor.RegisterPersonToStepOnBus(person));
        Assert.True(scene.conductor.RegisterNewPerson(person));
        Assert.False(scene.conductor.RegisterNewPerson(person));
        Assert.True(scene.conductor.RegisterPersonToStepOnBus(person));
        Assert.True(scene.conductor.RegisterPersonToStepOnBus(person));
        Assert.True(scene.conductor.RegisterPersonToLeaveBus(person));
        Assert.Single(scene.conductor.passengersArrayToGetOnBus);

        Assert.True(scene.conductor.UnregisterPerson(person));
        Assert.Empty(scene.conductor.passengersArrayToGetOnBus);
        Assert.Empty(scene.conductor.passengersArrayToLeaveBus);
        Assert.False(scene.conductor.UnRegisterPersonToLeaveBus(person));
        Assert.False(scene.conductor.UnregisterPerson(person));
    }

    [Fact]
    public void WalkingPathsStartAtTheOuterPointThatFacesThePassenger()
    {
        BusController controller = scene.bus.GetComponent<BusController>();
        // Ground point 4 is at (1.8, 0, 3.5); the path starts at the outer point on the
        // passenger's side and works round to point 4: ahead uses 0, left uses 1 then 0, behind
        // uses 2, and from the right point 4 alone.
        Assert.True(controller.ResetBusOuterRaycastedGroundPositions());
        Vector3[] ground = controller.busOuterRaycastedGroundPositions;
        Near(new Vector3(1.8f, 0f, 3.5f), ground[4]);
        PersonController person = Make<PersonController>("Person");

        person.transform.position = new Vector3(0f, 0f, 20f);
        Assert.Equal(new[] { ground[0], ground[4] }, controller.GetPathForPassenger(person));
        person.transform.position = new Vector3(-6f, 0f, 0f);
        Assert.Equal(new[] { ground[1], ground[0], ground[4] }, controller.GetPathForPassenger(person));
        person.transform.position = new Vector3(0f, 0f, -20f);
        Assert.Equal(new[] { ground[2], ground[4] }, controller.GetPathForPassenger(person));
        person.transform.position = new Vector3(4f, 0f, 0f);
        Assert.Equal(new[] { ground[4] }, controller.GetPathForPassenger(person));

        // A 40-degree roll is not standing, and 10 units up the ground reset fails.
        scene.bus.transform.rotation = Quaternion.Euler(0f, 0f, 40f);
        Assert.False(controller.IsBusStanding());
        scene.bus.transform.rotation = Quaternion.identity;
        scene.bus.transform.position = new Vector3(0f, 10f, 0f);
        Assert.False(controller.ResetBusOuterRaycastedGroundPositions());
    }

    [Fact]
    public void AFullStandHasNoVacantSeat()
    {
        // Each call hands out the next seat in order, so once all are taken the stand gives null
        // and logs a warning.
        foreach (CityBusStandSeat seat in scene.stands[0].passengerWaitingTransforms)
        {
            Assert.Same(seat, scene.stands[0].GetAVacantSeat());
        }
        Assert.Null(scene.stands[0].GetAVacantSeat());
        Assert.Contains("Not enough vacant seats on this bus stand", logs);
    }
}
