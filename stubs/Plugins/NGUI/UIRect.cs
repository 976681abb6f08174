// Stand-in for NGUI's UIRect: the base of widgets and panels.
using UnityEngine;

/// <summary>
/// Base of everything NGUI draws. Keeps the alpha and finds the camera that draws this object's layer.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    Transform mTrans;

    /// <summary>
    /// The camera that draws this rectangle: the UICamera that sees its layer, else the main camera
    /// when it sees that layer.
    /// </summary>
    public Camera anchorCamera
    {
        get
        {
            return NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary>
    /// Local alpha of this rectangle.
    /// </summary>
    public abstract float alpha { get; set; }
}
