// Stand-in for NGUI's UIPanel: groups widgets and may clip them to a rectangle.
using UnityEngine;

/// <summary>
/// Alpha and the clip rectangle used by UIScrollView: baseClipRegion is (centre x, centre y,
/// width, height) in the panel's local space, moved by clipOffset.
/// </summary>
public class UIPanel : UIRect
{
    public enum Clipping
    {
        None,
        SoftClip,
    }

    public Clipping clipping = Clipping.None;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    public Vector2 clipOffset = Vector2.zero;

    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
