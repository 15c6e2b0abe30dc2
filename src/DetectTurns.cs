/*
 * Switches on the left or right indicator tween once the steering angle has stayed beyond 12
 * degrees either way for more than 0.7 seconds.
 */
using UnityEngine;

public class DetectTurns : MonoBehaviour
{
	EVP.VehicleController vc;
	HUDMenuEventListner hud;
	float turnTime;
	bool isLeftTurn;
	bool isRightTurn;
	bool isMsgSent;

	void Start()
	{
		vc = GetComponent<EVP.VehicleController>();
		hud = GetComponent<HUDMenuEventListner>();
	}

	void LateUpdate()
	{
		// Coming back inside the ±12 degree band clears the timer and flags, so the next sustained
		// turn can signal again.
		if (vc.m_steerAngle > 12f || vc.m_steerAngle < -12f)
		{
			turnTime += Time.deltaTime;
			if (turnTime > 0.7f)
			{
				if (vc.m_steerAngle < 0f)
				{
					isLeftTurn = true;
					// isMsgSent keeps one held turn from re-enabling the tween every frame.
					if (!isMsgSent)
					{
						HUDMenuEventListner.leftindiTween.enabled = true;
						isMsgSent = true;
					}
				}
				else
				{
					isRightTurn = true;
					if (!isMsgSent)
					{
						HUDMenuEventListner.rightindiTween.enabled = true;
						isMsgSent = true;
					}
				}
			}
		}
		else
		{
			turnTime = 0f;
			isRightTurn = false;
			isLeftTurn = false;
			isMsgSent = false;
		}
	}
}
