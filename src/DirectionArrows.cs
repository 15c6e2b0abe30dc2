using UnityEngine;

public class DirectionArrows : MonoBehaviour
{
	float val;

	Renderer rend;
	// Use this for initialization
	void Start()
	{
		rend = GetComponent<Renderer>();
	}
	public float speed = 0.01f;
	// Update is called once per frame
	void Update()
	{
		// Advances per frame, not per second, so the scroll speed follows the frame rate.
		val += speed;
		rend.material.mainTextureOffset = new Vector2(val, 0);
	}
}
