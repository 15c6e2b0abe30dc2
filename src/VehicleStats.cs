/// <summary>
/// A showroom bus's name, price and 0 to 100 stats.
/// </summary>
[System.Serializable]
public class VehicleStats
{
    public string name;
    public int price;
    public float topspeed;
    public float control;
    public float accel;
}
