/*
 * Shows passenger mood on a UISprite: each ReduceHappiness call raises happyIndex, which picks the
 * sprite.
 */
using UnityEngine;

public class PassengerHappiness : MonoBehaviour
{
	int happyIndex;
	UISprite passengerStatus;
	// Use this for initialization
	void Start()
	{
		// Resets both the local index and the shared UserPrefs.passengerStatus to 0.
		happyIndex = UserPrefs.passengerStatus =0;
		passengerStatus = GetComponent<UISprite>();
		UpdateHappiness();

	}

	void UpdateHappiness()
	{
		// 0–2 shows happy, 3–4 confused and anything higher unhappy; the fifth ReduceHappiness
		// call reaches 5 and shows unhappy.
		switch(happyIndex)
		{
		case 0:
		case 1:
		case 2:
			passengerStatus.spriteName = "happy";
			break;
		
		case 3:
		case 4:
			passengerStatus.spriteName="confused";
			break;
		
		default:
			passengerStatus.spriteName="unhappy";
			break;
		}

	}

	public void ReduceHappiness()
	{
		happyIndex++;
		UpdateHappiness();

	}
}
