// Stand-in for Edy's Vehicle Physics (EVP): not rebuilt. The controller holds the driver's steering, which the host sets;
// the camera controller makes its object follow its target while enabled; the audio only records whether it is muted.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float m_steerAngle;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;

        void LateUpdate()
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }

    public class VehicleAudio : MonoBehaviour
    {
        public bool muted;

        public void MuteSound(bool mute)
        {
            muted = mute;
        }
    }
}
