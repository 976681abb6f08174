// Stand-in for NGUI's UIScrollView: moves its content inside the clip rectangle of its UIPanel.
using UnityEngine;

/// <summary>
/// The content is the widgets under this object; the view is the clip rectangle of the UIPanel on
/// this object. A drag amount of 0 shows the top (or left) edge of the content, 1 the bottom (or
/// right). Scrolling moves this transform and shifts the panel's clipOffset the other way, as NGUI
/// does. Scroll bars, when set, follow the view (UpdateScrollbars) and move it (their onChange).
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public Movement movement = Movement.Horizontal;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    UIPanel mPanel;
    bool mIgnoreCallbacks = false;
    UIProgressBar mHookedH;
    UIProgressBar mHookedV;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>
    /// Bounds of the content in this object's local space.
    /// </summary>
    public Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
    }

    protected virtual void Start()
    {
        HookScrollBars();
    }

    void HookScrollBars()
    {
        if (horizontalScrollBar != null && mHookedH != horizontalScrollBar)
        {
            mHookedH = horizontalScrollBar;
            EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        }
        if (verticalScrollBar != null && mHookedV != verticalScrollBar)
        {
            mHookedV = verticalScrollBar;
            EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        }
    }

    void OnScrollBar()
    {
        if (!mIgnoreCallbacks)
        {
            UpdatePosition();
        }
    }

    /// <summary>
    /// Moves the view to the scroll bars' values.
    /// </summary>
    public void UpdatePosition()
    {
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
        SetDragAmount(x, y, false);
    }

    /// <summary>
    /// Moves the view so that the given fractions (0..1) of the content's free travel are scrolled.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null)
        {
            return;
        }

        Bounds b = bounds;
        Vector4 clip = p.baseClipRegion;
        Vector2 offset = p.clipOffset;
        float halfW = clip.z * 0.5f;
        float halfH = clip.w * 0.5f;

        Vector2 newOffset = offset;
        if (canMoveHorizontally && b.size.x > clip.z)
        {
            float cx = Mathf.Lerp(b.min.x + halfW, b.max.x - halfW, Mathf.Clamp01(x));
            newOffset.x = cx - clip.x;
        }
        if (canMoveVertically && b.size.y > clip.w)
        {
            float cy = Mathf.Lerp(b.max.y - halfH, b.min.y + halfH, Mathf.Clamp01(y));
            newOffset.y = cy - clip.y;
        }

        Vector2 delta = newOffset - offset;
        p.clipOffset = newOffset;
        Transform t = transform;
        t.localPosition = t.localPosition - new Vector3(delta.x, delta.y, 0f);

        if (updateScrollbars)
        {
            UpdateScrollbars(false);
        }
    }

    /// <summary>
    /// Sets the scroll bars' values and sizes from the content and the view, without moving the view.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        UIPanel p = panel;
        if (p == null)
        {
            return;
        }
        HookScrollBars();

        Bounds b = bounds;
        Vector4 clip = p.baseClipRegion;
        Vector2 offset = p.clipOffset;
        float viewLeft = clip.x + offset.x - clip.z * 0.5f;
        float viewTop = clip.y + offset.y + clip.w * 0.5f;

        mIgnoreCallbacks = true;
        try
        {
            if (horizontalScrollBar != null)
            {
                float free = b.size.x - clip.z;
                horizontalScrollBar.value = free > 0f ? (viewLeft - b.min.x) / free : 0f;
                UIScrollBar sb = horizontalScrollBar as UIScrollBar;
                if (sb != null) sb.barSize = b.size.x > 0f ? Mathf.Clamp01(clip.z / b.size.x) : 1f;
            }
            if (verticalScrollBar != null)
            {
                float free = b.size.y - clip.w;
                verticalScrollBar.value = free > 0f ? (b.max.y - viewTop) / free : 0f;
                UIScrollBar sb = verticalScrollBar as UIScrollBar;
                if (sb != null) sb.barSize = b.size.y > 0f ? Mathf.Clamp01(clip.w / b.size.y) : 1f;
            }
        }
        finally
        {
            mIgnoreCallbacks = false;
        }
    }
}
