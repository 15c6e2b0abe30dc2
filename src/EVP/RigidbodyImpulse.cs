/*
 * Each press of the chosen key adds an instant velocity change along the normalized direction,
 * ignoring mass: by default, 6 units per second upward when E is pressed.
 */
using UnityEngine;

namespace EVP
{
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyImpulse : MonoBehaviour
    {
        Rigidbody m_rigidbody;

        public float velocity = 6f;

        public Vector3 direction = Vector3.up;

        public KeyCode key = KeyCode.E;

        // Use this for initialization
        void OnEnable()
        {
            m_rigidbody = GetComponent<Rigidbody>();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(key))
            {
                m_rigidbody.AddForce(direction.normalized * velocity, ForceMode.VelocityChange);
            }
        }
    }

}
