/*
 * Keeps a running total of boarded passengers and writes it to this object's UILabel as "X n"
 * after each addition.
 */
using UnityEngine;

public class PassengerCount : MonoBehaviour
{
    int currentPassengerBoarded = 0;
	
	void ResetPassengersStatus()
    {
        gameObject.GetComponent<UILabel>().text = "X " + currentPassengerBoarded.ToString();
    }

    public void AddPassengers(int newPassengerCount)
    {
        currentPassengerBoarded += newPassengerCount;
        ResetPassengersStatus();
    }
}
