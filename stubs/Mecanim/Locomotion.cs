// Stand-in for the Mecanim locomotion sample's Locomotion helper: it only keeps the animator it drives.
using UnityEngine;

public class Locomotion
{
    readonly Animator animator;

    public Locomotion(Animator animator)
    {
        this.animator = animator;
    }
}
