namespace CityBus
{
    /// <summary>
    /// What the HUD stop indicator shows: the bus moving between stops, or standing at the first or second stop.
    /// </summary>
    public enum BusStopIndicationState
    {
        Moving,
        Stop1,
        Stop2
    }
}
