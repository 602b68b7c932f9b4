// Stand-in for NGUI (Tasharen Entertainment's UI kit): event delegates, buttons, inputs, progress bars, layout helpers.
// Plain state holders; an EventDelegate list runs its callbacks when executed (a button's onClick when it is clicked).
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    void Execute() => mCallback?.Invoke();

    /// <summary>Adds the callback unless the list already holds it (the same method on the same target).</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (var d in list)
            if (d != null && d.mCallback != null && d.mCallback.Equals(callback)) return d;
        var ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    /// <summary>Runs every delegate of the list that is still in it when its turn comes.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
            if (d != null && list.Contains(d)) d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    // kept as an Object so that a blank button (on a placeholder) is not given a blank target: it stays the button itself
    [SerializeField] Object mTweenTarget;
    public Color defaultColor = Color.white;
    public Color disabledColor = Color.grey;
    public string normalSprite = "";
    public string hoverSprite = "";
    public string pressedSprite = "";
    public string disabledSprite = "";
    [SerializeField] bool mIsEnabled = true;

    /// <summary>Clickable: the component is enabled and the button has not been switched off.</summary>
    public bool isEnabled { get => enabled && mIsEnabled; set => mIsEnabled = value; }

    /// <summary>The object whose widgets show the button's state: the button's own object unless set.</summary>
    public GameObject tweenTarget
    {
        get { var target = mTweenTarget as GameObject; return target != null ? target : gameObject; }
        set => mTweenTarget = value;
    }

    /// <summary>The click (NGUI sends it as the OnClick message): runs onClick if the button is enabled.</summary>
    public virtual void OnClick()
    {
        if (!isEnabled) return;
        var previous = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = previous; }
    }
}

public class UIButtonScale : MonoBehaviour { }

public class UIPlaySound : MonoBehaviour
{
    public float volume = 1f;
}

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard }

    public UILabel label;
    [SerializeField] string mValue = "";
    public InputType inputType;
    public bool readOnly;
    public bool isSelected;
    public int selectionStart;
    public int selectionEnd;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    /// <summary>The text typed; the label shows it.</summary>
    public string value
    {
        get => mValue;
        set
        {
            mValue = value ?? "";
            if (label != null) label.text = mValue;
        }
    }

    /// <summary>Enter pressed on the field: runs onSubmit.</summary>
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue;
    public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
}

public class UISlider : UIProgressBar { }

public class UIGrid : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

public class UICenterOnChild : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

public static class NGUITools
{
    /// <summary>Takes every child off the transform at once and destroys it at the end of the frame.</summary>
    public static void DestroyChildren(Transform t)
    {
        while (t.childCount > 0)
        {
            var child = t.GetChild(0);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }
}
