// Stand-in for NGUI's UIInput: an editable text field.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the typed text. Setting value shows it on label (defaultText when empty) and runs onChange
/// with UIInput.current set when the text changes. UICamera.Notify(go, "OnSubmit", null) runs
/// onSubmit; "OnSelect" sets isSelected.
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
    /// Text shown on the label while value is empty.
    /// </summary>
    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    /// <summary>
    /// Whether the field has the focus; setting it moves UICamera.selectedObject.
    /// </summary>
    public bool isSelected
    {
        get { return mSelected; }
        set
        {
            if (value)
            {
                UICamera.selectedObject = gameObject;
            }
            else if (UICamera.selectedObject == gameObject)
            {
                UICamera.selectedObject = null;
            }
            mSelected = value;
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
