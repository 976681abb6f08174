// Stand-in for NGUI's UISprite: a widget that names the atlas sprite it shows.
using UnityEngine;

/// <summary>
/// Keeps the sprite name. No atlas is loaded, so MakePixelPerfect keeps the current size.
/// </summary>
public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = string.Empty;

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value)
            {
                mSpriteName = value;
                MarkAsChanged();
            }
        }
    }
}
