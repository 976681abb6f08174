// Stand-in for NGUI's UIToggle: a checkbox or, with a group number, a radio button.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of a checkbox. Before Start, setting value only sets startsActive; Start applies it and
/// runs onChange. After that, a change runs onChange with UIToggle.current set, and switching a
/// toggle of a group on switches the others of that group (among the enabled toggles in list) off.
/// A toggle of a group cannot be switched off through value unless optionCanBeNone.
/// UICamera.Notify(go, "OnClick", null) flips the value.
/// </summary>
public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// Enabled toggles.
    /// </summary>
    public static List<UIToggle> list = new List<UIToggle>();

    public static UIToggle current;

    public int group = 0;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    protected virtual void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    protected virtual void Start()
    {
        if (mStarted)
        {
            return;
        }
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    /// <summary>
    /// Sets the state, switches the group's others off when switching on, and runs onChange on a change.
    /// </summary>
    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }

        if (mIsActive == state)
        {
            return;
        }

        if (group != 0 && state)
        {
            UIToggle[] others = list.ToArray();
            for (int i = 0; i < others.Length; i++)
            {
                UIToggle t = others[i];
                if (t != this && t != null && t.group == group)
                {
                    t.Set(false);
                }
            }
        }

        mIsActive = state;

        UIToggle prev = current;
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

    internal void HandleEvent(string funcName, object obj)
    {
        if (funcName == "OnClick" && enabled)
        {
            value = !value;
        }
    }
}
