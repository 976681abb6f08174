/*
 * Loads a picture from a URL into the stencil plane's material, then sizes, places and shows the
 * plane, and records the source in Database.stencilFileName. OnSelectPicture starts a fresh
 * stencil by clearing the saved scale and position, while OnLoadPicture keeps the saved position,
 * so a restored stencil returns to where it was. The show and hide calls only switch the plane's
 * active state.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;
using System.Collections.Generic;
using System.IO;

public class StencilManager : MonoBehaviour
{
    public GameObject stencil;
    private Material mat;
    private Camera camera;
    protected string m_textPath = "";
    [SerializeField]
    protected Texture2D m_directoryImage, m_fileImage;

    void Start()
    {
        mat = stencil.renderer.sharedMaterial;
        camera = GameObject.Find("CameraDesign").camera;
    }
    private void OpenFileBrowser()
    {
        StartCoroutine(LoadBackgroundImage("file:/C:/H.JPG"));
    }

    public void OnSelectPicture(string path)
    {
        Database.stencilScale = Vector3.zero;
        Database.stencilPosition = Vector3.zero;
        StartCoroutine(LoadBackgroundImage(path));
    }

    public void OnLoadPicture(string path)
    {
        StartCoroutine(LoadBackgroundImage(path));
    }

    /// <summary>
    /// The yield waits for the download to finish before the texture is read.
    /// </summary>
    private IEnumerator LoadBackgroundImage(string url)
    {
        WWW www = new WWW(url);

        yield return www;
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            mat.mainTexture = tex;
            stencil.transform.localScale = Utility.ScalePicture(tex.width, tex.height, 100);
            // The plane is centred under the design camera in x and y and keeps its own z, so it
            // stays at its depth.
            stencil.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y,
                stencil.transform.position.z);

            // Vector3.zero means no saved position, so a stencil saved exactly at the origin is
            // centred under the camera again.
            if (Database.stencilPosition != Vector3.zero)
            {
                stencil.transform.position = Database.stencilPosition;
            }
            StencilImagePlaneController spc = stencil.GetComponent<StencilImagePlaneController>();

            stencil.SetActive(true);

            Database.stencilFileName = url;

            // The accurate zoom UI appears only after a picture has loaded, and Delete hides it
            // again.
            NGUITools.SetActive(FindObjectOfType<CameraDesignController>().accurateZoomUI, true);
        }
        else
        {
            // A failed load clears the file name, so no source that failed to load is kept.
            Database.stencilFileName = string.Empty;
            Debug.Log(www.error);
        }
    }

    /// <summary>
    /// Sets visibility directly, without checking whether a texture is loaded.
    /// </summary>
    public void OnShowHide(bool value)
    {
        stencil.SetActive(value);
    }

    public void OnShowHide()
    {
        StencilImagePlaneController spc = stencil.GetComponent<StencilImagePlaneController>();
        // Toggles only while a texture is present, so a plane with no picture never appears.
        if (spc.mat != null && spc.mat.mainTexture != null)
        {
            stencil.SetActive(!stencil.activeSelf);
        }
    }

    public bool IsStencilShow()
    {
        return stencil.activeSelf;
    }

    protected void OnGUI()
    {
    }

    private void FBBFileSelectedCallback(string path)
    {
    }

    public void LoadBackgroundImage______()
    {
        var fileBrowser = new FileBrowserBase(new Rect(100, 100, 600, 500), "Choose Text File", FBBFileSelectedCallback);

        if (!fileBrowser.ReturnUpLevel())
        {
            Debug.Log("Computer...");
        }
    }

    public void LoadBackgroundImage___()
    {
    }
}
