using UnityEngine;

public class ClothScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Uses the first scene object named "Cube" as the cloth's only capsule collider. It must
        // exist and carry a CapsuleCollider.
        GetComponent<Cloth>().capsuleColliders = new CapsuleCollider[1] {GameObject.Find("Cube").GetComponent<CapsuleCollider>()};

    }

    // Update is called once per frame
    void Update()
    {
    }
}
