/*
 * Closes the parent popup when this object loses selection, unless the parent is flagged as
 * pressed.
 */
using UnityEngine;

/// <summary>
/// 選擇方式用NGUI舊方式所寫的popList、關閉用popMask來關比較好
/// </summary>
public class ClosePopupList : MonoBehaviour
{
    public UIPopupList parent;
    void OnSelect(bool isSelected)
    {
        // When we lose selection, close the popup.
        if (parent != null && !isSelected && !parent.press)
        {
            parent.Close();
            
        }
    }
}
