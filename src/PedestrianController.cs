using UnityEngine;

/// <summary>
/// The pedestrian's own controller; CarCollision turns it off while the pedestrian runs away.
/// </summary>
public class PedestrianController : MonoBehaviour
{
}
