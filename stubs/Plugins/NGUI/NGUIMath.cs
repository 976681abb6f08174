// Stand-in for NGUI's NGUIMath: math helpers.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// The angle in degrees brought into (-180, 180].
    /// </summary>
    public static float WrapAngle(float angle)
    {
        while (angle > 180f) angle -= 360f;
        while (angle <= -180f) angle += 360f;
        return angle;
    }

    /// <summary>
    /// Bounds, in relativeTo's local space, of the widgets on content and its active children.
    /// Empty bounds at the origin when there is no widget.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        if (content == null || relativeTo == null)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        bool found = false;
        Bounds result = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled)
            {
                continue;
            }
            Vector3[] corners = w.worldCorners;
            for (int j = 0; j < 4; j++)
            {
                Vector3 v = relativeTo.InverseTransformPoint(corners[j]);
                if (!found)
                {
                    result = new Bounds(v, Vector3.zero);
                    found = true;
                }
                else
                {
                    result.Encapsulate(v);
                }
            }
        }
        return result;
    }
}
