/*
 * 旧版"打开户型"列表. SetType records which list is shown (shared plans or the user's own) in
 * Database.curOpenFileType; a tile click stores its plan in selectedHomeTypeData, and OnOpenFile
 * (a double click) hands that plan's file to the design camera and closes the list.
 */
using UnityEngine;

public class FileListController : MonoBehaviour
{
    /// <summary>
    /// 当前选中的户型
    /// </summary>
    public static HomeTypeCore.ImageData selectedHomeTypeData;

    public OpenFileType curType = OpenFileType.Empty;

    public void SetType(OpenFileType type)
    {
        curType = type;
        Database.curOpenFileType = type;
        selectedHomeTypeData = null;
    }

    public void OnOpenFile()
    {
        if (selectedHomeTypeData == null || string.IsNullOrEmpty(selectedHomeTypeData.homeFile))
        {
            return;
        }
        CameraDesignController design = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        if (design != null)
        {
            design.HandleOnOpen(selectedHomeTypeData.homeFile);
        }
        gameObject.SetActive(false);
    }
}
