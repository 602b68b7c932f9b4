using UnityEngine;

// A UIButton that repeats its click while it is held: after holdTime, onClick runs again every repeatTime until release.
// The click NGUI sends on release does not run once the press has repeated.
public class UILongPressButton : UIButton
{
    public float holdTime = 0.5f;
    public float repeatTime = 0.1f;

    bool mPressed;
    bool mRepeated;
    float mNextTime;

    void OnPress(bool isPressed)
    {
        mPressed = isPressed && isEnabled;
        if (isPressed)
        {
            mRepeated = false;
            mNextTime = Time.realtimeSinceStartup + holdTime;
        }
    }

    void Update()
    {
        if (mPressed && isEnabled && Time.realtimeSinceStartup >= mNextTime)
        {
            mRepeated = true;
            mNextTime += repeatTime;
            base.OnClick();
        }
    }

    public override void OnClick()
    {
        if (mRepeated)
        {
            mRepeated = false;
            return;
        }
        base.OnClick();
    }
}
