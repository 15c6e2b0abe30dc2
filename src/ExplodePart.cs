/*
 * Places a part somewhere between two serialized local poses, blending position, rotation and
 * scale by a single fraction, so a caller can drive an exploded view by sweeping that fraction
 * from the initial pose to the final one.
 */
using System;
using UnityEngine;

public sealed class ExplodePart : MonoBehaviour
{
    public TransformParams FinalTransform
    {
        get { return m_finalTransform; }
        set { m_finalTransform = value; }
    }
    public TransformParams InitialTransform
    {
        get { return m_initialTransform; }
        set { m_initialTransform = value; }
    }

    public void ApplyExplodeOffset(float offset)
    {
        Transform tr = transform;
        // Values outside 0 to 1 are clamped, so 1.5 gives the final pose and 0.5 gives the
        // midpoint of each component.
        offset = Mathf.Clamp01(offset);
        tr.localPosition = Vector3.Lerp(InitialTransform.Position, FinalTransform.Position, offset);
        tr.localRotation = Quaternion.Slerp(InitialTransform.Rotation, FinalTransform.Rotation, offset);
        tr.localScale = Vector3.Lerp(InitialTransform.Scale, FinalTransform.Scale, offset);
    }

    [SerializeField] private TransformParams m_finalTransform;
    [SerializeField] private TransformParams m_initialTransform;

    [Serializable]
    public class TransformParams
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
    }
}
