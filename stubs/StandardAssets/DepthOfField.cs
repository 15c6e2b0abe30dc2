// Stand-in for Unity's Standard Assets image effect DepthOfField: a renderer effect, not rebuilt; it only holds its focal length.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public float focalLength = 10f;
    }
}
