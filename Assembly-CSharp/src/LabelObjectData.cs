/*
 * 图标标题：the screen rect and text of one tile caption that the old left panel draws in OnGUI.
 */
using UnityEngine;

public class LabelObjectData
{
    public Rect rect;
    public string text;
}
