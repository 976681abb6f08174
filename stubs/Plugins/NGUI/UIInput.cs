// Stand-in for NGUI's UIInput: an editable text field.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the typed text. Setting value shows it on label (the default text when empty) and runs onChange
/// with UIInput.current set when the text changes. UICamera.Notify(go, "OnSubmit", null) runs
/// onSubmit.
/// </summary>
public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = string.Empty;
    [SerializeField] string mDefaultText = string.Empty;
    bool mSelected = false;

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = string.Empty;
            if (mValue != value)
            {
                mValue = value;
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    /// <summary>
    /// Runs onSubmit with current set.
    /// </summary>
    public void Submit()
    {
        UIInput prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onSubmit);
        }
        finally
        {
            current = prev;
        }
    }

    void UpdateLabel()
    {
        if (label != null)
        {
            label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
        }
    }

    void ExecuteOnChange()
    {
        UIInput prev = current;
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
        if (!enabled)
        {
            return;
        }
        if (funcName == "OnSelect")
        {
            mSelected = obj is bool && (bool)obj;
        }
        else if (funcName == "OnSubmit")
        {
            Submit();
        }
    }
}
