// Stand-in for NGUI's UITexture: a widget that shows a texture.
using UnityEngine;

/// <summary>
/// Keeps the texture it shows; MakePixelPerfect sizes the widget to the texture.
/// </summary>
public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                MarkAsChanged();
            }
        }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null)
        {
            SetDimensions(mTexture.width, mTexture.height);
        }
    }
}
