/*
 * Imports a floor-plan picture: browses drives, folders and .jpg/.png files through
 * FileBrowserBase, previews a clicked file and hands a chosen one to StencilManager. Each list
 * item's GameObject name is its index into infos, so both click handlers find the path and icon
 * kind from the name alone. Before previewing or selecting, a file is always copied to a temp file
 * under the data path by GetTargetPath, which also sets selectFilePath. A preview that loads fills
 * currentPreivew, and OnSelectPicture acts only when that is non-empty. Leaving the window clears
 * the list and the preview and frees unused assets.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;
using System.Collections.Generic;
using System;
using System.IO;


public class NGUIImportPictureController : MonoBehaviour {
    public UITexture previewTexture;

    public GameObject listContainer;
    public UIScrollBar bar;
    public UIScrollView scrollView;

	/// <summary>
	/// iconFiles is indexed by the icon kind passed to CreateFileBorwserIcon: 0 for drives, 1 for
	/// directories, 2 for files.
	/// </summary>
	private string iconPrefab = "Icon_Directory";
	private string[] iconFiles = new string[]{ "文件浏览_硬盘",
												"文件浏览_目录",
												"文件浏览_文件"};
	
	private FileBrowserBase filebase = null;

    private string temPath;
	
	public string fileinfo;
    public string currentPreivew;
	public string selectFilePath;

    class FileItemInfo
    {
        public int icon;
        public string path;
    }
    NGUICommUIController commController;
    /// <summary>
    /// Kept parallel to the child items: entry i belongs to the item named "i", and it is rebuilt
    /// on every refresh.
    /// </summary>
    List<FileItemInfo> infos;
    void Awake()
    {
        commController = GameObject.FindObjectOfType<NGUICommUIController>();
        filebase = new FileBrowserBase(fileSelectedCallback);
        filebase.Pattern = "*.jpg|*.png";
        // The extension is added per copy in GetTargetPath, so each image type has one temp file
        // that is overwritten each time, e.g. ".../tem.png".
        temPath = Application.dataPath + "/tem";
    }

    public void fileSelectedCallback(string path) { }

    void OnEnable()
    {
        CreateFileBrowser(filebase.Directories, filebase.Files);
    }
    void OnDisable()
    {
        previewTexture.mainTexture = null;
        ClearFileBrowser();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void ClearFileBrowser()
    {
        // The count is taken first and child 0 is always removed, because DestroyImmediate takes
        // each child out of the hierarchy at once.
        int childCount = listContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }
    }

    void CreateFileBrowser(string[] directories, string[] files)
    {
		currentPreivew = string.Empty;
		SetTexture(null);

		infos = new List<FileItemInfo>();

        if (listContainer != null)
        {
            // Both arrays are null at the top level, where the drives are listed instead of folder
            // contents.
            if (directories != null && files != null)
            {
                // Directories get names 0..n-1 and files continue from n, e.g. 3 directories put
                // the first file at index 3.
                int offset = CreateFileBorwserIcon(directories, 1, 0);
                CreateFileBorwserIcon(files, 2, offset);

                commController.popTitle = "导入户型图片 " + filebase.CurrentDirectory;
            }
            else
            {
				CreateFileBorwserIcon(filebase.Drives, 0, 0);

                commController.popTitle = "导入户型图片 " + "我的电脑";
            }

            listContainer.GetComponent<UIGrid>().Reposition();

            // Scroll position is reset so a new folder always opens at the top of the list.
            bar.value = 0;
            bar.ForceUpdate();

            scrollView.UpdatePosition();
            scrollView.UpdateScrollbars(true);
        }
    }

    /// <summary>
    /// Returns how many items were added so the next call can continue the numbering.
    /// </summary>
    int CreateFileBorwserIcon(string[] contents, int icon, int indexOffset)
    {
        int index = 0;

        foreach (string c in contents)
        {
            GameObject item = NGUITools.AddChild(listContainer, Resources.Load(iconPrefab) as GameObject);
            item.name = (index + indexOffset).ToString();

            UILabel label = item.GetComponentInChildren<UILabel>();
            label.text = c;

            UISprite sprite = item.GetComponentInChildren<UISprite>();
            sprite.spriteName = iconFiles[icon];

			UIEventListener listener = item.GetComponent<UIEventListener>();
            listener.onDoubleClick += OnBorwserItemDoubleClick;
            listener.onClick += OnBorwserItemClick;

			FileItemInfo info = new FileItemInfo();
			info.icon = icon;
			info.path = c;

			infos.Add(info);

            index++;
        }

        return index;
    }

    void SetTexture(Texture2D tex)
    {
        previewTexture.mainTexture = tex;
        if (tex != null)
        {
            // The preview is rescaled to keep the picture's aspect within the 1.8 by 2.0 limits
            // given to Utility.ScalePicture.
            previewTexture.transform.localScale = Utility.ScalePicture(tex.width, tex.height, 1.8f, 2.0f);

            fileinfo = tex.width + "x" + tex.height;
        }
        else
        {
            fileinfo = string.Empty;
        }

        Resources.UnloadUnusedAssets();
    }
	
	void OnBorwserItemDoubleClick(GameObject obj)
	{
		Debug.Log(obj);
		
		// The item name holds its index into infos, as set in CreateFileBorwserIcon.
		int index = int.Parse(obj.name);
		FileItemInfo info = infos[index];

        // Double-clicking a file copies it and selects it at once; drives and directories are
        // opened instead.
        if (info.icon == 2)
        {
			currentPreivew = GetTargetPath(filebase.CurrentDirectory + "\\" + info.path);

            OnSelectPicture();
        }
        else
        {
            // The prefix is empty at the drive list, kept as is when its only backslash check
            // finds one at position 0, and otherwise ends in a backslash; doubled backslashes are
            // then collapsed, e.g. "C:\" + "\" + "Users" becomes "C:\Users".
            string tem = filebase.CurrentDirectory == string.Empty ? string.Empty : filebase.CurrentDirectory.LastIndexOf("\\") == 0 ? filebase.CurrentDirectory : filebase.CurrentDirectory + "\\";
            string path = tem + info.path;
			path = path.Replace("\\\\", "\\");
            filebase.IntoDirectory(path);

            ClearFileBrowser();
            CreateFileBrowser(filebase.Directories, filebase.Files);
        }
	}
	
	void OnBorwserItemClick(GameObject obj)
	{
		int index = int.Parse(obj.name);
		FileItemInfo info = infos[index];

        // The old preview and selection are cleared first, so clicking a directory, or a file that
        // fails to load, leaves nothing selected.
        SetTexture(null);
        currentPreivew = string.Empty;
		selectFilePath = string.Empty;

        if (info.icon == 2)
        {
            string filePath = filebase.CurrentDirectory + "\\" + info.path;
			StartCoroutine(LoadPreviewPicture(filePath));
        }
	}
	
	System.Collections.IEnumerator LoadPreviewPicture(string path)
	{
		// The file is loaded from its temp copy; an empty url means the copy failed and nothing is
		// loaded.
		string url = GetTargetPath(path);
		
		if (!string.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
	        yield return www;
	        // Only a successful load sets currentPreivew, which OnSelectPicture needs.
	        if (www.error == null && www.texture != null)
	        {
	            SetTexture(www.texture);

	            currentPreivew = url;
	        }
	        else
	        {
	            Debug.Log(www.error);
	        }
		}	
	}
	
	public void OnReturnDirectories()
	{
		selectFilePath = string.Empty;
		
        // The list is rebuilt only when ReturnDirectory reports that it moved up a level.
        if (filebase.ReturnDirectory())
        {
            ClearFileBrowser();
            CreateFileBrowser(filebase.Directories, filebase.Files);
        }
    }

    public void OnSelectPicture()
    {//当一切安然就绪，你就可以用这个方法来选择图片了
        StencilManager sm = FindObjectOfType<StencilManager>();
        // Needs both a StencilManager in the scene and a loaded or copied picture; otherwise
        // nothing happens.
        if (sm != null && currentPreivew != string.Empty)
        {
            sm.OnSelectPicture(currentPreivew);
            commController.OnCloseWindow();

            sm.OnShowHide(true);

            CameraDesignController ccontrller = FindObjectOfType<CameraDesignController>();
            if (ccontrller != null)
            {
                // The design grid is turned off while the imported stencil is shown.
                ccontrller.showGrid = false;
            }
        }
    }

	string GetTargetPath(string path)
	{
		try 
		{
			FileInfo info = new FileInfo(path);

			string newPath = temPath + info.Extension;

			// Overwrites the previous temp copy with the same extension.
			File.Copy(path, newPath, true);

			// The original path is recorded only after the copy succeeds.
			selectFilePath = path;

			return "file://" + newPath.Replace("\\", "/");
		}
		catch 
		{
			// Any failure while copying gives an empty string, which callers treat as no picture.
			return string.Empty;
		}
	}
}
