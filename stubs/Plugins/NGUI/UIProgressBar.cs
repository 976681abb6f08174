// Stand-in for NGUI's UIProgressBar: a 0..1 value with a change event; the base of UIScrollBar.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setting value (clamped to 0..1, snapped to numberOfSteps when above 1) runs onChange with
/// UIProgressBar.current set when it changes.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            return mValue;
        }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue != val)
            {
                float before = this.value;
                mValue = val;
                if (before != this.value)
                {
                    ForceUpdate();
                    UIProgressBar prev = current;
                    current = this;
                    try
                    {
                        EventDelegate.Execute(onChange);
                    }
                    finally
                    {
                        current = prev;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Brings the visuals up to date with the value; nothing is drawn, so there is nothing to move.
    /// </summary>
    public virtual void ForceUpdate()
    {
    }
}
