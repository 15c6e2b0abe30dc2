/*
 * Reacts when the bus hits an object tagged BusHurdle or TrafficCar hard enough: it plays the
 * crash sound if sound is on, shows sparks at the first contact point and deducts the accident
 * fine with its message.
 */
using UnityEngine;

namespace CityBus
{
    public class CheckCollision : MonoBehaviour
    {
        Rigidbody m_Rigidbody;

        void Start()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        void OnCollisionEnter(Collision collision)
        {
            if (collision.collider.CompareTag("BusHurdle") || collision.collider.CompareTag("TrafficCar"))
            {
                // The squared relative speed must exceed 5, which means a speed above about 2.24
                // units per second. Softer touches cost nothing.
                if (collision.relativeVelocity.sqrMagnitude > 5f)
                {
                    if (UserPrefs.isSound)
                        SingeltonBase<SoundManager>.Instance.CarCrash();

                    CityBusStandsManager.instance.CrashSpark(collision.contacts[0].point);

                    BusConductor.instance.busController.coinsHandler.DeductCoins(CityConstants.accidentFineAmount, CityConstants.accidentDisplayMessage);
                }
            }
        }
    }
}
