// Stand-in for iTween, the tweening library: MoveTo with the hash keys that the showroom passes (x, y, z, time,
// isLocal, easeType) moves the object there over that time with that easing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutCubic, linear }

    Vector3 start, end;
    float time, elapsed;
    bool isLocal;
    EaseType easeType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>
    /// Other hash keys, such as delay, speed or oncomplete, are ignored, though iTween acts on
    /// them.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.isLocal = args["isLocal"] is bool local && local;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        // Without an easeType key this stub eases out cubically, while iTween's own default is
        // easeOutExpo.
        tween.easeType = args.ContainsKey("easeType") ? (EaseType)args["easeType"] : EaseType.easeOutCubic;
        tween.start = tween.isLocal ? target.transform.localPosition : target.transform.position;
        tween.end = new Vector3(Axis(args, "x", tween.start.x), Axis(args, "y", tween.start.y), Axis(args, "z", tween.start.z));
    }

    static float Axis(Hashtable args, string key, float current)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / time);
        if (easeType == EaseType.easeOutCubic) t = 1f - (1f - t) * (1f - t) * (1f - t);
        Vector3 position = Vector3.Lerp(start, end, t);
        if (isLocal) transform.localPosition = position;
        else transform.position = position;
        if (elapsed >= time) Destroy(this);
    }
}
