/*
 * Turns UI signals from the 3D view into scene actions: camera switches, saving, loading a home
 * plan over the web, rotating the first selected model and toggling door and window animations.
 * Each frame, Update feeds the shared busy flag into an InputFilter and hands that filter to
 * SignalSends along with this controller. Shared state lives in the static Database: the busy
 * flag, the current plan (pd) and the selection. Loading runs as two chained coroutines: the first
 * shows the loading indicator after the frame ends, and the second downloads the XML, clears the
 * current plan and loads a scene when parsing succeeds.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;
using System.Xml;
using Welsatra.Scene3D;
using Vectrosity;

public class View3dUIController : MonoBehaviour
{
    public GameObject viewModelCanvas;
    public SignalSends signalSends;
    private InputFilter inputFilter;
    public GameObject rotationScale;
    private CameraViewController cvc;

    void Awake()
    {
        inputFilter = new InputFilter();
    }

    void Start()
    {
        // Found once here; every camera handler below dereferences cvc, so a scene without a
        // CameraViewController throws on the first camera action.
        cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
    }

    void OnGUI()
    {
    }

    void Update()
    {
        // The busy flag is read every frame, so the filter tracks loading state: OnOpen sets it
        // true and the download coroutine clears it.
        inputFilter.Update(Database.state.busy);
        signalSends.SendSigna(this, inputFilter);
    }

    /// <summary>
    /// Writes all models into a fresh XML document, parses it back into a model-and-material load
    /// string, stores that string on the plan and switches to the HomeDesign scene, prefixed by
    /// Database.isTouch.
    /// </summary>
    void OnEnterHomeType()
    {
        XmlDocument doc = new XmlDocument();
        XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
        // DocumentElement is still null here, so the declaration becomes the document's first
        // node.
        doc.InsertBefore(dec, doc.DocumentElement);

        XmlElement info = doc.CreateElement("info");
        info.SetAttribute("scene_version", Database.scene_version);
        doc.AppendChild(info);


        Database.xmlManager.GetAllModels(ref doc, info);

        string modelAndMatsLoadParam = string.Empty;
        string lights = string.Empty;

        Vector3 cameraPos;
        Database.xmlManager.ParseSceneObjectsXML(doc, out modelAndMatsLoadParam,out lights, out cameraPos);
        Database.pd.modelAndMatsLoadParam = modelAndMatsLoadParam;
        // 修改墙的灯光值
        foreach (Polygon p in Database.pd.polygons)
        {
            // Every wall polygon's defaultLight is cleared before the level changes.
            p.defaultLight = string.Empty;
        }

        // The first polygon's materials are logged when there is one.
        if (Database.pd.polygons.Count > 0)
            Debug.Log(Database.pd.polygons[0].wallInnerObjsMat + "," + Database.pd.polygons[0].wallLineHeights);
        Application.LoadLevel(Database.isTouch + "HomeDesign");

    }

    void OnViewModeSelect()
    {
        Debug.Log("=========" + viewModelCanvas.activeSelf);
        viewModelCanvas.SetActive(!viewModelCanvas.activeSelf);
    }

    void OnBirdView()
    {
        cvc.CameraSwitch(ViewModeName.BirdView);
    }
    void OnRoomView()
    {
        cvc.CameraSwitch(ViewModeName.NormalView);
    }

    void OnNormalView()
    {
        cvc.CameraSwitch(ViewModeName.NormalView);
    }
    void OnTopView()
    {
        cvc.CameraSwitch(ViewModeName.TopView);
    }

    void OnSave()
    {
        // The camera position is stored on the plan before saving, so it is written along with the
        // polygons.
        Database.pd.viewCameraPos = cvc.gameObject.camera.transform.position;
        Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3,false);
    }

    void OnOpen()
    {
        string url = "http://3d.homeplanner.example/upload/unity3d/Browser/Contents/home.xml";


        Database.state.busy = true;
       
        
        // Passing true means a successful parse loads the 3dView scene.
        StartCoroutine(StartLoadHomeXML(url, true));
    }

    public void OnOpen(string url)
    {
        Database.state.busy = true;
        StartCoroutine(StartLoadHomeXML(url, true));
    }

    IEnumerator StartLoadHomeXML(string url, bool enterView3d)
    {
        // Waits for the end of the frame, then shows the loading indicator and starts the download
        // in a second coroutine.
        yield return new WaitForEndOfFrame();

        
        Database.commLoading.OnChange(1, " ");
        
    
        StartCoroutine( StartLoadHomeXML__(url, enterView3d));
    }

    IEnumerator StartLoadHomeXML__(string url, bool enterView3d)
    {
         


        WWW www = new WWW(url);
        yield return www;
        // Busy is cleared whether or not the download failed; the current plan is dropped only
        // when the download succeeded, so on error no scene loads and Database.pd is kept.
        Database.state.busy = false;
        if (null == www.error)
        {
            Database.pd = null;
            
            Database.userRenderCameras.Clear();
            Database.curSelectCameraInfos.Clear();
            Database.userInfo.isSaved = true; //载入的模型已保存
            if (enterView3d)
            {

                // The scene changes only when ParseHomeXML returns true.
                if (Database.xmlManager.ParseHomeXML(www.text))
                {

                    Application.LoadLevel(Database.isTouch + "3dView");
                }
            }
            else
            {
                if (Database.xmlManager.ParseHomeXML(www.text))
                {
                    Application.LoadLevel(Database.isTouch + "HomeDesign");
                }
            }
        }

        www = null;
    }

    void OnToCenter()
    {
        if (null != Database.selectedObjects && Database.selectedObjects.Count > 0)
        {
            Database.selectedObjects[0].Print();
            
            // Stores the current hover center as the start and the bounds center of the first
            // selected object's first sub-object as the target.
            cvc.hoverCenterFrom = cvc.hoverCenter;
            cvc.hoverCenterTo = Database.selectedObjects[0].subList[0].renderer.bounds.center;
        }

    }

    void OnRotation()
    {
        // Each call toggles the panel; on opening, the scale shows the first selected model's
        // stored angle, or 0 when nothing is selected.
        rotationScale.SetActive(!rotationScale.activeSelf);
        if (rotationScale.activeSelf)
        {
            if (null != Database.selectedObjects && Database.selectedObjects.Count > 0)
            {

                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
            }
            else
            {

                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(0);
            }
        }

    }

    /// <summary>
    /// obj must be a boxed float. The angle is absolute: the rotation is rebuilt from initRotation
    /// each time, so a value of 90 always gives 90° about the model's own up axis and repeated
    /// calls don't accumulate.
    /// </summary>
    void HandleRotation(object obj)
    {
        if (null != Database.selectedObjects && Database.selectedObjects.Count > 0)
        {
            
            float angle=(float)obj;
            ModelData md = Database.selectedObjects[0].model.GetComponent<ModelData>();
            md.curRotationAngle=angle;
            Database.selectedObjects[0].model.transform.localRotation = md.initRotation * Quaternion.AngleAxis(angle, Vector3.up); 
        }
    }

    void OnUndo()
    {
        // After an undo, an open rotation panel is re-synced with the selected model's current
        // stored angle.
        if (rotationScale.activeSelf)
        {
            if (null != Database.selectedObjects && Database.selectedObjects.Count > 0)
            {

                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(Database.selectedObjects[0].model.GetComponent<ModelData>().curRotationAngle);
            }
            else
            {

                rotationScale.GetComponentInChildren<RotationScaleController>().ReSet(0);
            }
        }

    }

    void OnShowCamera()
    {
        cvc.ShowRenderCamera();
    }

    void OnDoorWindowSwitch()
    {
        Debug.Log("@@@@");
        // Switch runs on every ObjectAnimController in the scene, so all doors and windows toggle
        // together.
        Object[] objs = FindObjectsOfType(typeof(ObjectAnimController));
        foreach (ObjectAnimController oac in objs)
        {
            if (oac != null)
            {
                oac.Switch();
            }
        }
    }

}
