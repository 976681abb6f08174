/*
 * Holds an index, a path and an icon number for one list entry.
 */
using UnityEngine;

public class NGUIListItemInfo : MonoBehaviour
{
    public int itemIndex;
    public string path;
    public int icon;
}
