// Stand-in for the LeanTween asset: moves a RectTransform's anchoredPosition over time with an
// easing curve, advanced once a frame by the engine stand-in.
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack }

public class LTDescr
{
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    internal static float Evaluate(LeanTweenType type, float t)
    {
        if (type != LeanTweenType.easeOutBack) return t;
        const float s = 1.70158f;
        t -= 1f;
        return t * t * ((s + 1f) * t + s) + 1f;
    }
}

public class LeanTween
{
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        var descr = new LTDescr();
        Vector2 from = rectTrans.anchoredPosition;
        float elapsed = 0f;
        Engine.AddTween(() =>
        {
            if (!rectTrans) return false;
            elapsed += Time.deltaTime;
            float k = LTDescr.Evaluate(descr.ease, time > 0f ? Mathf.Clamp01(elapsed / time) : 1f);
            // Only x and y follow the tween in this stub and to.z is dropped, unlike LeanTween,
            // which moves anchoredPosition3D, z included.
            rectTrans.anchoredPosition = new Vector2(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k);
            return elapsed < time;
        });
        return descr;
    }
}
