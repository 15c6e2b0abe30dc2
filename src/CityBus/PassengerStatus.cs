namespace CityBus
{
    /// <summary>
    /// Steps of a passenger's trip, from waiting at a stand to sitting on the bus and back out.
    /// </summary>
    public enum PassengerStatus
    {
        WaitingForBus,
        WalkTowardsBus,
        WaitingToStepOnBusQueue,
        SteppingIntoBus,
        MovingTowardsSeat,
        SittingOnSeat,
        MovingAwayFromSeat,
        SteppingOutOfBus,
        WalkingTowardsBusStop,
        RandomWalk
    }
}
