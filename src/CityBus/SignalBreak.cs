/*
 * Fines the bus once when it enters this trigger heading along the trigger's up axis, then removes
 * the box collider and this component.
 */
using UnityEngine;

namespace CityBus {
    public class SignalBreak : MonoBehaviour {
        // Start is called before the first frame update
        void Start() {

        }

        private void OnTriggerEnter(Collider otherTrigger) {
            if(otherTrigger.gameObject.CompareTag("CityBus")) {
                // Only a dot product above 0.1 is fined, so crossing the other way goes unfined.
                if(Vector3.Dot(otherTrigger.transform.forward, transform.up) > 0.1f) {
                    BusConductor.instance.busController.coinsHandler.DeductCoins(CityConstants.illegalSignalCrossingChallanAmount, CityConstants.illegalSignalCrossingChallanMessage);
                    Destroy(GetComponent<BoxCollider>());
                    Destroy(this);
                }
            }
        }
    }
}
