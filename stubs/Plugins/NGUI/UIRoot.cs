// Stand-in for NGUI's UIRoot: the top of a UI hierarchy.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enabled roots are in list. manualHeight is the virtual screen height the UI is laid out for.
/// </summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    protected virtual void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }
}
