/*
 * Rotates this object around Z as a gauge needle, keeping the angle within 0–140 degrees each
 * frame.
 */
using UnityEngine;

public class RMPNeedleController : MonoBehaviour {
    GameObject needle;

    float needleValue = 90;
    float val;

    WheelCollider wheel;
	// Use this for initialization
	void Start() {
        needle = this.gameObject;


        // If no object named RR exists, wheel stays null.
        var bk = GameObject.Find("RR");

        if(bk != null)
        {
            wheel = bk.GetComponent<WheelCollider>();            
        }
        val = 400;
    }

    // Update is called once per frame
    void Update()
    {
       
        // Negative values are mirrored, not clamped, so -30 becomes 30 before the 140 cap.
        if (needleValue < 0)
        {
            needleValue = -needleValue;
        }

        if (needleValue > 140)
        {
            needleValue = 140;
        }      

        // The angle is negated, so larger values turn the needle clockwise.
        needle.gameObject.transform.eulerAngles = new Vector3(0, 0, -needleValue);
    }
}
