// Stand-in for NGUI, the UI kit that the HUD and menus are built with: the label, sprite and panel keep what is set
// on them (nothing is drawn); a tween plays forward once while enabled, then disables itself.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
    public Color color = Color.white;
    public float fillAmount = 1f;
}

public class UIPanel : MonoBehaviour { }

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;

    void OnEnable()
    {
        if (factor >= 1f) factor = 0f;
    }

    void Update()
    {
        factor = Mathf.Clamp01(factor + Time.deltaTime / duration);
        Sample(factor);
        if (factor >= 1f) enabled = false;
    }

    public void ResetToBeginning()
    {
        factor = 0f;
        Sample(0f);
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
