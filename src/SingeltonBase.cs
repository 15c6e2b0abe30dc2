using UnityEngine;

/// <summary>
/// Instance is the scene's one T; a scene without one gets it on a new object.
/// </summary>
public class SingeltonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            T instance = FindObjectOfType<T>();
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
