/*
 * Marks a parking spot with its expected parking type and reacts when the player's vehicle enters
 * during gameplay.
 */
using UnityEngine;

public class ParkingLotType : MonoBehaviour
{
	bool isOccupied;
	public ParkingType currentParkingType;

	public enum ParkingType
	{
		/// <summary>
		/// None is explicitly 0, the enum's default value.
		/// </summary>
		None=0,
		BackwardParking,
		FrontParking
	}
	void Start()
	{
		isOccupied = false;
	}
	
	
	
	// Update is called once per frame
	void Update()
	{
	}
	
	
	void OnTriggerEnter(Collider collisionInfo)
	{
		// transform.root lets any child collider of the vehicle match, provided the top-level
		// object is tagged Player2.
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY && collisionInfo.transform.root.CompareTag("Player2"))
		{
			float rotation_y = collisionInfo.transform.root.transform.localEulerAngles.y;
			if (rotation_y < 0) rotation_y = -rotation_y;
		}
	}
}
