using UnityEngine;
using System.Collections;

/// <summary>
/// When the player touches this pedestrian, it turns away and runs for one second.
/// </summary>
public class CarCollision : MonoBehaviour
{
	public Animator animator;

	float speed = 0.0f;
	float direction = 0.0f;

	private Locomotion locomotion;
	// Use this for initialization
	public PedestrianController ped;
	void Start()
	{
		locomotion = new Locomotion(animator);
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player2"))
		{
            // Ignores further contacts until Run finishes.
            if (running == false)
            {
                ped.enabled = false;
                // Points from the player towards the pedestrian on the ground plane, so it faces away.
                var lookPos = animator.gameObject.transform.position - other.transform.position;
                lookPos.y = 0;
                animator.gameObject.transform.rotation = Quaternion.LookRotation(lookPos);
                animator.SetFloat("Speed", 5.0f);                
                running = true;
                StartCoroutine(Run());
            }
        }
    }

    private bool running;
    IEnumerator Run()
    {
        // After one second, control goes back to PedestrianController.
        yield return new WaitForSeconds(1);
        ped.enabled = true;
        running = false;
    }
}
