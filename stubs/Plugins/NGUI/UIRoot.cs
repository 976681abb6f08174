// Stand-in for NGUI's UIRoot: the top of a UI hierarchy.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enabled roots are in list.
/// </summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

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
