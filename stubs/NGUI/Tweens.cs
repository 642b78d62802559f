// Stand-in for NGUI's tweens: Begin animates a local value linearly over the duration in Update;
// TweenAlpha ping-pongs its widget's alpha while enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    protected float time;
    bool running;

    /// <summary>
    /// With a zero duration the end value lands only on the next Update here, whereas NGUI's Begin
    /// applies it at once and disables the tween.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.time = 0;
        tween.running = true;
        tween.enabled = true;
        return tween;
    }

    protected virtual void Update()
    {
        if (!running) return;
        // Time.deltaTime follows the time scale, so a paused game freezes tweens here; NGUI by
        // default ignores the time scale.
        time += Time.deltaTime;
        float f = duration > 0 ? Mathf.Min(1f, time / duration) : 1f;
        Sample(f);
        if (f >= 1f)
        {
            running = false;
            enabled = false;
        }
    }

    protected abstract void Sample(float f);
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 0f;

    protected override void Update()
    {
        time += Time.deltaTime;
        float f = duration > 0 ? time / duration % 2f : 0;
        Sample(f > 1f ? 2f - f : f);
    }

    protected override void Sample(float f)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = from + (to - from) * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }

    protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }

    protected override void Sample(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenRotation : UITweener
{
    public Quaternion from, to;

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation tween = Begin<TweenRotation>(go, duration);
        tween.from = go.transform.localRotation;
        tween.to = rot;
        return tween;
    }

    // Lerp along the shorter way (the engine normalises); an all-zero target is the identity.
    protected override void Sample(float f)
    {
        Quaternion a = from, b = to;
        if (b.x == 0 && b.y == 0 && b.z == 0 && b.w == 0) b = Quaternion.identity;
        float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1f : 1f;
        transform.localRotation = new Quaternion(a.x + (s * b.x - a.x) * f, a.y + (s * b.y - a.y) * f,
            a.z + (s * b.z - a.z) * f, a.w + (s * b.w - a.w) * f);
    }
}
