using UnityEngine;

/// <summary>
/// Place this script on a reflection probe object. 
/// It will follow the active camera in realtime to reflect on other objects around.
/// </summary>
public class RealtimeReflection : MonoBehaviour {

    ReflectionProbe probe;

    /// <summary>
    /// A ReflectionProbe must be on this object, or probe stays null and Update throws.
    /// </summary>
    void Awake()
    {
        probe = GetComponent<ReflectionProbe>();
    }
    void Update()
    {
        //follow the main camera to reflect on objects
        transform.position = new Vector3(Camera.main.transform.position.x, -1 * Camera.main.transform.position.y, Camera.main.transform.position.z);
        // Renders the probe from the mirrored point each frame. A camera at y 3 puts the probe at
        // y -3.
        probe.RenderProbe();
    }
}
