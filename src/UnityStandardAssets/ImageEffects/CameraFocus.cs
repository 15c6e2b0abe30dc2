/*
 * Each frame eases the depth of field focal length toward the distance of whatever the camera's
 * forward ray hits, keeping the last value when nothing is hit.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public sealed class CameraFocus : MonoBehaviour
    {
        [SerializeField] private Camera m_camera;
        [SerializeField] private DepthOfField m_depthOfField;
        [SerializeField] private float m_focusDelay;
        private void Update()
        {
            Transform camTransform = m_camera.transform;
            RaycastHit hit;
            if (Physics.Raycast(camTransform.position, camTransform.forward, out hit))
            {
                // Lerp clamps its factor, so once deltaTime times m_focusDelay reaches 1 the focus
                // snaps to the hit distance.
                m_depthOfField.focalLength = Mathf.Lerp(m_depthOfField.focalLength, hit.distance, Time.deltaTime * m_focusDelay);
            }
        }
    }
}
