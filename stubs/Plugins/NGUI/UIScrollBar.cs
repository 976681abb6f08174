// Stand-in for NGUI's UIScrollBar: a progress bar with a bar size, used by UIScrollView.
using UnityEngine;

/// <summary>
/// value is the scroll position (0 = top or left) and barSize the visible part of the content (0..1).
/// </summary>
public class UIScrollBar : UIProgressBar
{
    [SerializeField] protected float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mSize != val)
            {
                mSize = val;
                ForceUpdate();
            }
        }
    }
}
