// Stand-in for NGUI's UIButton, as the program's modified copy (SetState(int)).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable button: UICamera.Notify(go, "OnClick", null) runs onClick with UIButton.current set,
/// when the button is enabled. The state tints the widget on the same object.
/// </summary>
public class UIButton : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] Color mDefaultColor = Color.white;
    [SerializeField] bool mIsEnabled = true;
    State mState = State.Normal;

    static readonly Color hoverColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    static readonly Color pressedColor = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    static readonly Color disabledColor = Color.grey;

    /// <summary>
    /// Colour of the widget in the Normal state.
    /// </summary>
    public Color defaultColor
    {
        get { return mDefaultColor; }
        set
        {
            mDefaultColor = value;
            ApplyColor();
        }
    }

    /// <summary>
    /// This stub checks only the component and a serialized flag, whereas NGUI's button also
    /// requires an enabled collider and switches that collider in the setter.
    /// </summary>
    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set
        {
            mIsEnabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    /// <summary>
    /// The program's form: 0 Normal, 1 Hover, 2 Pressed, 3 Disabled.
    /// </summary>
    public void SetState(int state)
    {
        SetState((State)state, false);
    }

    /// <summary>
    /// The instant argument is ignored in this stub and the colour is set at once, whereas NGUI's
    /// button tweens to the new colour unless instant is true.
    /// </summary>
    public void SetState(State state, bool instant)
    {
        mState = state;
        ApplyColor();
    }

    void ApplyColor()
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null)
        {
            return;
        }
        switch (mState)
        {
            case State.Hover: w.color = hoverColor; break;
            case State.Pressed: w.color = pressedColor; break;
            case State.Disabled: w.color = disabledColor; break;
            default: w.color = mDefaultColor; break;
        }
    }

    internal void HandleEvent(string funcName, object obj)
    {
        if (!isEnabled)
        {
            return;
        }

        switch (funcName)
        {
            case "OnClick":
                if (current == null)
                {
                    current = this;
                    try
                    {
                        EventDelegate.Execute(onClick);
                    }
                    finally
                    {
                        current = null;
                    }
                }
                break;
            case "OnHover":
                SetState(obj is bool && (bool)obj ? State.Hover : State.Normal, false);
                break;
            case "OnPress":
                SetState(obj is bool && (bool)obj ? State.Pressed : State.Normal, false);
                break;
        }
    }
}
