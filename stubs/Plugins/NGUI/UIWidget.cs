// Stand-in for NGUI's UIWidget: a rectangle of a given size, pivot and colour.
using UnityEngine;

/// <summary>
/// A widget is a rectangle of width x height pixels in its transform's local space, placed around
/// the transform's origin by its pivot. It draws nothing; bounds, size and colour are real state.
/// </summary>
public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    protected bool mChanged = true;

    /// <summary>
    /// NGUI keeps widgets at least 2 pixels wide and high.
    /// </summary>
    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                MarkAsChanged();
            }
        }
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    /// <summary>
    /// Pivot as a fraction of the size: (0,0) is bottom-left, (1,1) top-right.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            float x = 0.5f;
            float y = 0.5f;
            if (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) x = 0f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) x = 1f;
            if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) y = 0f;
            else if (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) y = 1f;
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// Corners in local space: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[]
            {
                new Vector3(x0, y0, 0f),
                new Vector3(x0, y1, 0f),
                new Vector3(x1, y1, 0f),
                new Vector3(x1, y0, 0f),
            };
        }
    }

    /// <summary>
    /// Corners in world space, in the order of localCorners.
    /// </summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            Transform t = cachedTransform;
            for (int i = 0; i < 4; i++)
            {
                corners[i] = t.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    public void SetDimensions(int w, int h)
    {
        if (w < minWidth) w = minWidth;
        if (h < minHeight) h = minHeight;

        if (mWidth != w || mHeight != h)
        {
            mWidth = w;
            mHeight = h;
            MarkAsChanged();
        }
    }

    public virtual void MarkAsChanged()
    {
        mChanged = true;
    }

    /// <summary>
    /// Bounds of the widget's rectangle in its own local space.
    /// </summary>
    public Bounds CalculateBounds()
    {
        return CalculateBounds(null);
    }

    /// <summary>
    /// Bounds of the widget's rectangle in the local space of relativeParent (its own local space
    /// when relativeParent is null).
    /// </summary>
    public Bounds CalculateBounds(Transform relativeParent)
    {
        Vector3[] corners;
        if (relativeParent == null)
        {
            corners = localCorners;
        }
        else
        {
            corners = worldCorners;
            for (int i = 0; i < 4; i++)
            {
                corners[i] = relativeParent.InverseTransformPoint(corners[i]);
            }
        }

        Bounds b = new Bounds(corners[0], Vector3.zero);
        for (int i = 1; i < 4; i++)
        {
            b.Encapsulate(corners[i]);
        }
        return b;
    }

    /// <summary>
    /// Rounds the position to whole pixels and resets the scale to one, keeping its signs.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        t.localPosition = pos;

        Vector3 ls = t.localScale;
        t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
        MarkAsChanged();
    }

    /// <summary>
    /// Fits the BoxCollider on this object, if any, to the widget's rectangle.
    /// </summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
        {
            return;
        }

        Bounds b = CalculateBounds();
        Vector3 size = b.size;
        size.z = box.size.z;
        box.center = new Vector3(b.center.x, b.center.y, box.center.z);
        box.size = size;
    }
}
