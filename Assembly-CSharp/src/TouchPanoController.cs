/*
 * Each frame turns pointer movement into a scaled offset and feeds it to both look components.
 */
using UnityEngine;

/// <summary>
/// 全景
/// </summary>
public class TouchPanoController : MonoBehaviour
{
    public NetMouseLook look1;
    public NetMouseLook look2;

    private Vector3 last;
    void Update()
    {
        // Resetting on press makes the first frame of a drag give a zero offset instead of a jump.
        if (Input.GetMouseButtonDown(0))
        {
            last = Input.mousePosition;
        }
        // For example, a 20-pixel move gives an offset of 1.
        Vector3 offset = (Input.mousePosition - last) * 0.05f;
        last = Input.mousePosition;

        look1.TouchEvent(offset);
        look2.TouchEvent(offset);
    }
}
