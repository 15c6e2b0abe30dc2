/*
 * Swings a door around its local Y axis between closed (0) and openedAngle, and records whether it
 * is open. A linked otherDoor gets the same state before this door handles it.
 */
using UnityEngine;
using System.Collections;

namespace CityBus
{
    public class DoorHandler : MonoBehaviour
    {
        private bool isOpened;

        public DoorHandler otherDoor;
        public float openedAngle = -90;

        public bool IsOpened()
        {
            return isOpened;
        }

        public void SetOpenState(bool newOpenState)
        {
            if(otherDoor)
            {
                otherDoor.SetOpenState(newOpenState);
            }

            // Asking for the current state again does nothing. The flag changes at once, before
            // the swing has finished.
            if (newOpenState != isOpened)
            {
                if (newOpenState == true)
                {
                    StartCoroutine(ChangeRotationY(0.0f, openedAngle));
                }
                else
                {
                    StartCoroutine(ChangeRotationY(openedAngle, 0.0f));
                }

                isOpened = newOpenState;
            }
        }

        IEnumerator ChangeRotationY(float oldValue, float newValue)
        {
            float timer = 0.0f;
            Vector3 beforeAngles = new Vector3(0.0f, oldValue, 0.0f);
            Vector3 afterAngles = new Vector3(0.0f, newValue, 0.0f);

            // The swing takes about one second and ends on newValue.
            while (timer < 1.0f)
            {
                // Lerp clamps the timer to the range 0 to 1, so the last frame of the loop cannot
                // overshoot the target angle.
                transform.localEulerAngles = Vector3.Lerp(beforeAngles, afterAngles, timer);
                timer += Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact target, because the loop exits before timer reaches 1 exactly.
            transform.localEulerAngles = afterAngles;
        }
    }
}
