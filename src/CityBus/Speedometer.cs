/*
 * Shows a speed as a filled meter and a number, using the reciprocal of maxSpeed cached in Start:
 * a speed of 50 with the default 100 fills half the meter.
 */
using UnityEngine;

namespace CityBus {
    public class Speedometer : MonoBehaviour {

        public UISprite meterSprite = null;
        public UILabel meterLabel = null;
        public float maxSpeed = 100;

        private float invMaxSpeed = 1;

        public void UpdateSpeed(int newSpeed) {
            meterSprite.fillAmount = newSpeed * invMaxSpeed;
            meterLabel.text = newSpeed.ToString();
        }

        // Start is called before the first frame update
        void Start() {
            invMaxSpeed = 1 / maxSpeed;
        }

    }

}
