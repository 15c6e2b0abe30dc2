/*
 * Hands the camera from the vehicle camera controller to manual orbiting when a touch starts in
 * the central part of the screen. Control goes back once the central touches have stayed still for
 * four seconds. The central part is a pixel rectangle computed once in Start from the ratio
 * fields.
 */
using UnityEngine;

namespace CityBus {
    public class MouseOrbit : MonoBehaviour {
        bool isOrbiting = false;

        int screenWidth = 0;
        int screenHeight = 0;

        int minTouchX = 0;
        int maxTouchX = 0;

        int minTouchY = 0;
        int maxTouchY = 0;

        public float ratioMinX = 0.25f;
        public float ratioMaxX = 0.75f;

        public float ratioMinY = 0.25f;
        public float ratioMaxY = 0.75f;

        EVP.VehicleCameraController evpCameraController;

        Transform targetTransform = null;

        // Start is called before the first frame update
        void Start() {
            screenWidth = Screen.width;
            screenHeight = Screen.height;

            // With a width of 1920, the default ratios allow touches between pixel 480 and 1440,
            // and the bounds are not recomputed if the screen size changes.
            minTouchX = (int)(ratioMinX * screenWidth);
            maxTouchX = (int)(ratioMaxX * screenWidth);

            minTouchY = (int)(ratioMinY * screenHeight);
            maxTouchY = (int)(ratioMaxY * screenHeight);

            evpCameraController = GetComponent<EVP.VehicleCameraController>();
        }

        float unTouchTime = 0;
        // Update is called once per frame
        void Update() {
            Vector2 tempTouchesVec = Vector2.zero;
            for (int i = 0; i < Input.touchCount; i++) {
                if (isOrbiting) {
                    if (CheckIfTouchingCenter(Input.GetTouch(i).position)) {
                        // Only central touches add movement, so dragging outside the rectangle
                        // counts as idle.
                        tempTouchesVec += Input.GetTouch(i).deltaPosition;
                    }
                }
                else {
                    // Only the first touch is checked before returning, and the return also skips
                    // the idle timer for this frame.
                    if (CheckIfTouchingCenter(Input.GetTouch(i).position)) {
                        isOrbiting = true;
                        evpCameraController.enabled = false;
                        unTouchTime = 0;
                    }
                    return;
                }
            }
            // Less than 1 pixel of total movement counts as idle; 4 consecutive idle seconds give
            // control back to the camera controller.
            if(tempTouchesVec.sqrMagnitude < 1) {
                unTouchTime += Time.deltaTime;
                if (unTouchTime > 4) {
                    isOrbiting = false;
                    evpCameraController.enabled = true;
                }
            }
            else {
                unTouchTime = 0;
            }
        }

        bool CheckIfTouchingCenter(Vector2 touchPos) {
            // The edges are excluded, so a touch exactly on a bound is not central.
            if (touchPos.x > minTouchX && touchPos.x < maxTouchX) {
                if (touchPos.y > minTouchY && touchPos.y < maxTouchY) {
                    return true;
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }
        }
    }
}
