/*
 * At Awake, sets the render camera's viewport to full width and a height fraction equal to the
 * screen's height-to-width ratio, for example 1080 / 1920 = 0.5625.
 */
using UnityEngine;

public class NGUIRenderFrame : MonoBehaviour
{
    public UITexture texture;
    public UISprite frame;
    public Camera renderCamera; 
    private int fixHeight = 120;

    private int fixWidth = 180;
    private void Awake()
    {
        float v = (float)Screen.height / Screen.width;
        renderCamera.rect = new Rect(0, 0, 1, v);
    }
}
