/*
 * Draws an IMGUI label and text field next to the parent object while the parent is active, and
 * keeps the typed value as an integer height that Value exposes.
 */
using Diy3DPlugIn.SignalMessage;
using HomeTypeCore;
using UnityEngine;
/// <summary>
/// 动态显示地高
/// </summary>
public class ModifyFootHeight : MonoBehaviour
{
    private Rect labelRect;
    private Rect heighRect;
    private int height;

    public ModifyFootHeight()
    {
    }
    public float Value { get { return height; } }

    void Start()
    {
        if (transform.parent != null)
        {
            Vector3 v3 = transform.parent.position;
            // Treats the parent's position as screen pixels and flips y, because GUI coordinates
            // start at the top; without a parent at Start both rects stay zero-sized.
            heighRect = new Rect(v3.x + 100, Screen.height - v3.y + 36, 50, 25);
            labelRect = new Rect(v3.x + 25, Screen.height - v3.y + 36, 80, 25);
        }
    }
    void OnGUI()
    {
        if (transform.parent != null && transform.parent.gameObject.activeSelf)
        {
            GUI.Label(labelRect, "高度cm：");
            // On each GUI pass the field's text is parsed back into height through
            // Utility.ParseInt.
            height = (int)HomeTypeCore.Utility.ParseInt(GUI.TextField(heighRect, height.ToString()));
        }
    }
}
