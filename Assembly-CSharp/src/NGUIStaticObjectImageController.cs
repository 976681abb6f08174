/*
 * Shows one render result as a thumbnail loaded from a URL and, on click, either zooms it into a
 * shared sample view or opens it as a panorama on a cube of textured faces. Start begins the
 * thumbnail download and subscribes to the controller's panorama return event. Load wires the Zoom
 * child and the thumbnail button to OnZoom and sets ida.isEnable only after a successful download.
 * For stills, SetSample tweens the sample from the thumbnail's place to the screen center, then
 * LoadHighPrecision swaps in the full image and stretches its width to fit; OnReturn reverses the
 * tweens and OnTweenScaleFinished hides the sample once it is back at unit scale. For panoramas,
 * each face texture loads on its own and is matched to a cube child by name.
 */
using UnityEngine;
using System.Collections;

public class NGUIStaticObjectImageController : MonoBehaviour {

    public RenderStaticListInfo ida;
    public RenderButtonType type;
    public GameObject sample;
    public Texture2D uv;
    private Texture tex;
    private UITexture texture;
    private TweenPosition tp;
    private TweenScale ts;
    private Bounds pos;
    private NGUICommUIController nguiCommUIController;
    private UITexture sampleTexture;
    private bool panoShown;

    /// <summary>
    /// Stops pending downloads and drops the texture references before unloading unused assets, so
    /// the released textures can be reclaimed.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
        tex = null;
        texture = null;
        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }

    void OnEnable() {
        if (nguiCommUIController == null || ida == null) return;
        if (ida.isEnable) {
            texture = GetComponent<UITexture>();
            tex = texture.mainTexture;
        } else {
            StartCoroutine(Load());
        }
    }

    void Start() {
        if (ida != null) {
            StartCoroutine(Load());
        }
        // The shared controller must exist in the scene, because the event subscription on the
        // next line dereferences it.
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));
        nguiCommUIController.PanoReturnEvent += OnPanoReturn;
    }

    void OnDestroy() {
        if (nguiCommUIController != null) {
            nguiCommUIController.PanoReturnEvent -= OnPanoReturn;
        }
    }

    IEnumerator Load() {
        WWW www = new WWW(ida.iconUrl);
        yield return www;
        // On a download error neither button gets the OnZoom handler and ida.isEnable is not set
        // here.
        if (www.error == null) {
            texture = GetComponent<UITexture>();
            if (texture != null && www.texture != null) {
                texture.mainTexture = tex = www.texture;
            }

            //添加缩放按钮
            UIButton button = transform.FindChild("Zoom").GetComponent<UIButton>();
            // The Zoom child and the thumbnail itself both route clicks to OnZoom.
            var ed = new EventDelegate(this,"OnZoom");
            button.onClick.Add(ed);

            UIButton texbutton = GetComponent<UIButton>();
            var texed = new EventDelegate(this, "OnZoom");
            texbutton.onClick.Add(texed);

            ida.isEnable = true;
        }
        www.Dispose();
        www = null;
    }

    public void OnZoom() {
        // Clicks are ignored until Load has succeeded; type then picks the still zoom or the
        // panorama view.
        if (!ida.isEnable) return;
        if (type == RenderButtonType.Static) {
            SetSample();
        } else if (type == RenderButtonType.Pano) {
            SetPanoCamera();
        }        
    }

    void SetSample() {
        if (sample == null) return;
        tp = sample.GetComponent<TweenPosition>();
        ts = sample.GetComponent<TweenScale>();
        UIButton button = sample.GetComponent<UIButton>();
        sampleTexture = sample.GetComponent<UITexture>();
        sampleTexture.mainTexture = tex;

        // Bounds of the thumbnail relative to its grandparent give the tween start point, and are
        // kept in pos so OnReturn can fly back to the same place.
        pos = texture.CalculateBounds(transform.parent.parent);
        tp.ResetToBeginning();
        tp.from = pos.center;
        tp.to = Vector3.zero;

        float oheight = pos.extents.y;
        // Scale factor that makes the thumbnail's half-height match half the screen height; for
        // example a screen height of 1080 and extents.y of 60 give 540 / 60 = 9.
        float ratio = Screen.height / 2f / oheight;
        ts.ResetToBeginning();
        ts.from = Vector3.one;
        ts.to = Vector3.one * ratio;

        EventDelegate ed = new EventDelegate(this, "OnReturn");
        // Clearing first keeps exactly one OnReturn handler on the sample, which every thumbnail
        // shares and reuses.
        button.onClick.Clear();
        button.onClick.Add(ed);

        EventDelegate ed2 = new EventDelegate(this, "OnTweenScaleFinished");
        // ts finishes after both the zoom-in and the zoom-out; OnTweenScaleFinished uses the
        // resulting scale to tell them apart.
        ts.onFinished.Add(ed2);

        NGUITools.SetActive(sample, true);
        tp.PlayForward();
        ts.PlayForward();
        // LoadHighPrecision waits tp.duration itself, so the full image request starts once the
        // zoom-in tween has run.
        StartCoroutine(LoadHighPrecision());
    }

    /// <summary>
    /// Shows or hides the sample and registers or cancels it as the controller's pop layer to
    /// match.
    /// </summary>
    void SampleVisible(bool value) {
        NGUITools.SetActive(sample, value);
        if (value) {
            transform.root.GetComponent<NGUICommUIController>().SetPopLayer(sample);
        } else {
            transform.root.GetComponent<NGUICommUIController>().CancelPopLayer(sample);
        }
    }

    IEnumerator PlayAnimation() {
        yield return new WaitForEndOfFrame();
        tp.PlayForward();
        ts.PlayForward();
        yield return new WaitForSeconds(tp.duration);
        //进行获取高精图流程
        StartCoroutine(LoadHighPrecision());
    }

    IEnumerator LoadHighPrecision() {
        yield return new WaitForSeconds(tp.duration);
        WWW www = new WWW(ida.imageUrl);
        yield return www;
        if (www.error == null && www.texture != null) {
            sample.GetComponent<UITexture>().mainTexture = www.texture;
            Bounds size = sample.GetComponent<UITexture>().CalculateBounds();

            float width = www.texture.width;
            float height = www.texture.height;
            // rate compares the image's aspect ratio with the sample's current one; a 2000x1000
            // image on a 400x400 sample gives 2 / 1 = 2, so the target x scale doubles while y
            // stays.
            float rate = (width / height) / (size.size.x / size.size.y);
            Vector3 v0 = ts.to;
            // The new scale tween starts from the zoom-in end value, so the image does not jump.
            ts.from = v0;
            v0.x *= rate;

            ts.to = v0;
            ts.ResetToBeginning();
            ts.PlayForward();
        }
        www.Dispose();
        // Runs even when the full image failed, so the zoomed thumbnail is still shown as the pop
        // layer.
        SampleVisible(true);
    }

    public void OnReturn() {
        // Stopping coroutines cancels a pending full image load, so it cannot restart the scale
        // tween during the return.
        StopAllCoroutines();
        tp.ResetToBeginning();
        // Each tween now runs from its current target back to the saved thumbnail center and unit
        // scale.
        tp.from = tp.to;
        tp.to = pos.center;
        ts.ResetToBeginning();
        ts.from = ts.to;
        ts.to = Vector3.one;
        tp.PlayForward();
        ts.PlayForward();
    }

    IEnumerator ReturnState() {
        yield return new WaitForSeconds(tp.duration);
        SampleVisible(false);
    }

    public void OnTweenScaleFinished() {
        // An x scale above 1 means the zoom-in just finished, so nothing is hidden; at 1 or below
        // the return is complete, and the sample is hidden and its texture released.
        if (ts.transform.localScale.x > 1) return;
            SampleVisible(false);
        sampleTexture.mainTexture = null;
        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }

    void SetPanoCamera() {
        nguiCommUIController.viewRenderPivot.SetActive(true);

        // Perspective camera with an 80 degree field of view for looking around inside the cube.
        nguiCommUIController.panoCamera.orthographic = false;
        nguiCommUIController.panoCamera.fieldOfView = 80;

        // isTouch values "T" and "W" select NetMouseLook; any other value uses SysMouseLook,
        // enabled on both the pivot and the camera.
        if (Database.isTouch != "T" && Database.isTouch != "W") {
            nguiCommUIController.viewRenderPivot.GetComponent<SysMouseLook>().enabled = true;
            nguiCommUIController.panoCamera.GetComponent<SysMouseLook>().enabled = true;
        } else {
            nguiCommUIController.viewRenderPivot.GetComponent<NetMouseLook>().enabled = true;
            nguiCommUIController.panoCamera.GetComponent<NetMouseLook>().enabled = true;
        }

        nguiCommUIController.panoContainer.SetActive(true);
        Transform nPivot = nguiCommUIController.viewRenderPivot.transform;
        // Camera and pivot are both placed at the world origin.
        Vector3 tPosition = Vector3.zero;
        nguiCommUIController.panoCamera.transform.position = tPosition;
        nPivot.position = tPosition;
        nguiCommUIController.SetPopLayer(null);

        // Every face first gets the uv texture, so faces still loading show it rather than an
        // earlier panorama.
        InitCubeTextures();
        // Each face downloads in its own coroutine and is applied whenever it finishes, in any
        // order, while this panorama is still shown.
        panoShown = true;
        foreach (var pano in ida.pano) {
            StartCoroutine(LoadPanoTexture(pano));
        }
    }

    void InitCubeTextures() {
        foreach (Transform child in nguiCommUIController.panoContainer.transform) {
            Material mat = child.renderer.material;
            if (mat != null) {
                mat.mainTexture = uv;
            }
        }
    }

    IEnumerator LoadPanoTexture(RenderPanoListInfo p) {
        WWW www = new WWW(p.imageUrl);
        yield return www;
        if (panoShown && www.error == null && www.texture != null) {
            SetCubeTexture(p.position, www.texture);
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// A face matches when the child's name equals the position number as text; for example
    /// position 3 goes to a child named "3", and a position with no such child changes nothing.
    /// </summary>
    void SetCubeTexture(int index, Texture2D tex) {
        foreach (Transform child in nguiCommUIController.panoContainer.transform) {
            Material mat = child.renderer.material;
            if (mat != null && child.name == index.ToString()) {
                mat.mainTexture = tex;
                // Clamp wrap mode stops the texture from repeating at the face edges.
                mat.mainTexture.wrapMode = TextureWrapMode.Clamp;
            }
        }
    }

    //全景图展示返回按钮事件
    void OnPanoReturn(System.Object sender) {
        panoShown = false;
        // Clears every face texture so the downloaded panorama textures become unused and can be
        // unloaded.
        foreach (Transform child in nguiCommUIController.panoContainer.transform) {
            Material mat = child.renderer.material;
            if (mat != null) {
                mat.mainTexture = null;
            }
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
