// Stand-in for NGUI (Tasharen Entertainment's UI kit): the tweens. Each advances in its own Update (scaled or unscaled
// time), waits its delay, reaches `to` after `duration`, applies the value to its object, disables itself and runs onFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public System.Collections.Generic.List<EventDelegate> onFinished = new System.Collections.Generic.List<EventDelegate>();
    [SerializeField] bool mSetUp;     // the code has set this tween up (ResetToBeginning or Begin) or it has woken

    // progress of the current run (not serialized: a copy starts afresh, as in Unity)
    bool mStarted;
    float mStartTime;
    float mFactor;

    protected virtual void Awake()
    {
        // A tween made blank for a scene object that no file creates waits, disabled, until the code plays it.
        if (!mSetUp && gameObject.placeholder) enabled = false;
        mSetUp = true;
    }

    void Update()
    {
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;
        mFactor += duration > 0f ? delta / duration : 1f;
        if (mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(1f);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor);
    }

    /// <summary>Back to the start: the delay counts again and the `from` value is applied now.</summary>
    public void ResetToBeginning()
    {
        mSetUp = true;
        mStarted = false;
        mFactor = 0f;
        Sample(0f);
    }

    protected abstract void Sample(float factor);

    /// <summary>The tween of that kind on the object (added if missing), set to run from now over duration.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mSetUp = true;
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.delay = 0f;
        comp.duration = duration;
        return comp;
    }

    protected void Play(bool finishNow)
    {
        if (finishNow) { mFactor = 1f; Sample(1f); enabled = false; }
        else enabled = true;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    [SerializeField] float mValue = 1f;

    /// <summary>The alpha of the object's panel or widget (else its sprite renderer, else a widget below it).</summary>
    float value
    {
        get
        {
            var rect = Rect();
            if (rect != null) return rect.alpha;
            var sr = Renderer();
            return sr != null ? sr.color.a : mValue;
        }
        set
        {
            mValue = value;
            var rect = Rect();
            if (rect != null) { rect.alpha = value; return; }
            var sr = Renderer();
            if (sr != null) { var c = sr.color; c.a = value; sr.color = c; }
        }
    }

    UIRect Rect()
    {
        var own = GetComponents<UIRect>();
        if (own.Length > 0) return own[0];
        if (GetComponents<SpriteRenderer>().Length > 0) return null;
        return GetComponentInChildren<UIRect>();
    }
    SpriteRenderer Renderer()
    {
        var own = GetComponents<SpriteRenderer>();
        return own.Length > 0 ? own[0] : null;
    }

    protected override void Sample(float factor) => value = Mathf.Lerp(from, to, factor);

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.Play(duration <= 0f);
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        var c = Color.Lerp(from, to, factor);
        var widgets = GetComponents<UIWidget>();
        if (widgets.Length > 0) { widgets[0].color = c; return; }
        var sr = GetComponents<SpriteRenderer>();
        if (sr.Length > 0) { sr[0].color = c; return; }
        var below = GetComponentInChildren<UIWidget>();
        if (below != null) below.color = c;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public class TweenVolume : UITweener
{
    public float from = 1f;
    public float to = 1f;

    AudioSource Source() => GetComponent<AudioSource>() ?? GetComponentInChildren<AudioSource>();

    // a source faded to silence is switched off (the menus start the lobby music again when they find it off)
    protected override void Sample(float factor)
    {
        var source = Source();
        if (source == null) return;
        source.volume = Mathf.Lerp(from, to, factor);
        source.enabled = source.volume > 0.01f;
    }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        var comp = Begin<TweenVolume>(go, duration);
        var source = comp.Source();
        comp.from = source != null ? source.volume : 1f;
        comp.to = targetVolume;
        comp.Play(duration <= 0f);
        return comp;
    }
}
