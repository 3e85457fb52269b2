// Stand-in for NGUI's tweens and animation helpers (IgnoreTimeScale, UITweener, TweenScale,
// TweenPosition, TweenRotation, TweenColor, TweenAlpha, ActiveAnimation, AnimationOrTween). A tween
// runs while enabled: after its delay it moves its factor over duration each Update (real time)
// and applies the value; a Once tween disables itself at the end.
using System;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
    public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

// A behaviour that measures real time, for things that must run while the game is paused.
public class IgnoreTimeScale : MonoBehaviour
{
    [NonSerialized] private float lastTime;

    protected virtual void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // Real seconds since the previous call (or since the behaviour was enabled).
    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        float timeDelta = Mathf.Max(0.0f, now - lastTime);
        lastTime = now;
        return timeDelta;
    }
}

public abstract class UITweener : IgnoreTimeScale
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1.0f;
    [SerializeField] private float factor;
    [SerializeField] private float direction = 1.0f;
    [NonSerialized] private bool started;
    [NonSerialized] private float startTime;

    void Update()
    {
        float delta = UpdateRealTimeDelta();
        float time = Time.realtimeSinceStartup;
        if (!started)
        {
            started = true;
            startTime = time + delay;
        }
        if (time < startTime)
            return;
        factor += duration > 0.0f ? direction * delta / duration : direction;
        if (style == Style.Loop)
        {
            factor -= Mathf.Floor(factor);
        }
        else if (style == Style.PingPong && (factor > 1.0f || factor < 0.0f))
        {
            factor = factor > 1.0f ? 2.0f - factor : -factor;
            direction = -direction;
        }
        else if (factor > 1.0f || factor < 0.0f)
        {
            factor = Mathf.Clamp01(factor);
            enabled = false;
        }
        OnUpdate(Mathf.Clamp01(factor));
    }

    // Plays forward (towards "to") or back (towards "from") from where the tween is now.
    public void Play(bool forward)
    {
        direction = forward ? 1.0f : -1.0f;
        enabled = true;
    }

    // Back to the start of the current direction; the delay applies again.
    public void Reset()
    {
        started = false;
        factor = direction < 0 ? 1.0f : 0.0f;
        OnUpdate(factor);
    }

    protected abstract void OnUpdate(float f);

    // The widget whose color a color or alpha tween drives: on this object or under it.
    protected UIWidget Widget
    {
        get
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
            return widgets.Length > 0 ? widgets[0] : null;
        }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float f) { scale = from * (1.0f - f) + to * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float f) { position = from * (1.0f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    // Sets the widget's color, or the renderer's material color when there is no widget.
    public Color color
    {
        set
        {
            UIWidget w = Widget;
            if (w != null) w.color = value;
            else if (renderer != null) renderer.material.color = value;
        }
    }

    protected override void OnUpdate(float f) { color = Color.Lerp(from, to, f); }
}

public class TweenAlpha : UITweener
{
    public float from = 1.0f;
    public float to = 1.0f;

    protected override void OnUpdate(float f)
    {
        UIWidget w = Widget;
        if (w == null) return;
        Color c = w.color;
        c.a = Mathf.Lerp(from, to, f);
        w.color = c;
    }
}

public class ActiveAnimation : MonoBehaviour
{
    // Plays the clip on the Animation, first activating its object when asked to.
    public static void Play(Animation anim, string clipName, AnimationOrTween.Direction playDirection, AnimationOrTween.EnableCondition enableBeforePlay, AnimationOrTween.DisableCondition disableCondition)
    {
        if (!anim.gameObject.activeInHierarchy)
        {
            if (enableBeforePlay != AnimationOrTween.EnableCondition.EnableThenPlay)
                return;
            anim.gameObject.SetActive(true);
        }
        if (!anim.Play(clipName))
            return;
        AnimationState state = anim[clipName];
        state.speed = playDirection == AnimationOrTween.Direction.Reverse ? -Mathf.Abs(state.speed) : Mathf.Abs(state.speed);
        if (state.speed < 0)
            state.time = state.length;
    }
}
