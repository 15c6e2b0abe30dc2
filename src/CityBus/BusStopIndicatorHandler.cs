using UnityEngine;
using System.Collections;

namespace CityBus
{
    /// <summary>
    /// Private color changing indication handler that shows the bus stop path route that how far the bus will go.
    /// Blinking will be started from the mentioned bus stop to the next.
    /// </summary>
    public class BusStopIndicatorHandler : MonoBehaviour
    {
        public UISprite busStop1;
        public UISprite busStop2;
        public UISprite[] busStopDots;

        public Color normalColor, indicationColor, redColor, greenColor;

        public BusStopIndicationState currentIndicationState;


        public UILabel stop1Label;
        public UILabel stop2Label;

        private string stop1Text = "Start";
        private string stop2Text = "Start";

        private void Start ()
        {
            UpdateTexts();
        }

        /// <summary>
        /// Hiding the HUD ends the indication, so it starts again each time the handler is shown.
        /// </summary>
        private void OnEnable()
        {
            StopAllCoroutines();
            StartCoroutine(Indication());
        }

        /// <summary>
        /// Runs while the handler is shown. Each pass clears the colours and then shows the current
        /// state, so only one highlight is visible at a time.
        /// </summary>
        private IEnumerator Indication()
        {
            int currentIndex = 0;
            int totalIndex = busStopDots.Length;

            while (true)
            {
                ResetColor();

                switch (currentIndicationState)
                {
                    case BusStopIndicationState.Moving:
                        {
                            // Moving lights one dot per 0.5 s pass and wraps with the modulo. An
                            // empty busStopDots array would divide by zero here.
                            busStopDots[currentIndex].color = indicationColor;
                            currentIndex++;
                            currentIndex %= totalIndex;
                            break;
                        }
                    case BusStopIndicationState.Stop1:
                        {
                            // Stop states wait before and after lighting the sprite. With the
                            // trailing wait, each blink cycle lasts 1.5 s.
                            yield return new WaitForSeconds(0.5f);
                            busStop1.color = indicationColor;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        }
                    case BusStopIndicationState.Stop2:
                        {
                            yield return new WaitForSeconds(0.5f);
                            busStop2.color = indicationColor;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        }
                    default: break;

                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        private void ResetColor()
        {
            busStop1.color = greenColor;
            busStop2.color = redColor;

            for (int i = 0; i < busStopDots.Length; i++)
            {
                busStopDots[i].color = normalColor;
            }
        }

        /// <summary>
        /// Shifts the labels so the previous destination becomes the origin, e.g. "Start"/"A" then
        /// "A"/"B". It only leaves Stop2 for Moving, never Stop1.
        /// </summary>
        public void RegisterNextBusStand(string nextBusStandName)
        {
            stop1Text = stop2Text;
            stop2Text = nextBusStandName;

            UpdateTexts();

            if (currentIndicationState == BusStopIndicationState.Stop2)
            {
                currentIndicationState = BusStopIndicationState.Moving;
            }
        }

        /// <summary>
        /// Only Stop1 moves on to Moving. Calls made in other states are ignored.
        /// </summary>
        public void StartMovement()
        {
            if (currentIndicationState == BusStopIndicationState.Stop1)
            {
                currentIndicationState = BusStopIndicationState.Moving;
            }
        }
        
        public void ReachedBusStop2()
        {
            if(currentIndicationState == BusStopIndicationState.Moving)
            {
                currentIndicationState = BusStopIndicationState.Stop2;
            }
        }

        private void UpdateTexts()
        {
            stop1Label.text = stop1Text;
            stop2Label.text = stop2Text;
        }
    }
}
