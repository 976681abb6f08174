// Stand-in for NGUI's UIEventTrigger: EventDelegate lists run on the events UICamera sends.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UICamera.Notify runs onClick on "OnClick" and onDoubleClick on "OnDoubleClick", with current set.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

    internal void HandleEvent(string funcName, object obj)
    {
        List<EventDelegate> list = null;
        if (funcName == "OnClick") list = onClick;
        else if (funcName == "OnDoubleClick") list = onDoubleClick;
        if (list == null || !enabled)
        {
            return;
        }

        UIEventTrigger prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = prev;
        }
    }
}
