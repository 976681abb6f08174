/*
 * Builds the render request panel and sends the request to the server. Start fills three option
 * groups with one toggle per quality string, and OnToggleChange copies the selected label into
 * Database. OnEnable checks its conditions in order: scene content exists, the room has been
 * saved, and a render camera is set; each failure sends the UI to another state through the shared
 * controller. OnSumbit checks the name and types, stores the type flags in Database.renderTypes,
 * builds a form with the scene XML and sends it through JSonManager, which calls
 * AddRenderingCallback by name when the response arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class NGUISubmitRenderController : MonoBehaviour {

    public UIPanel static_quality;
    public UIPanel pano_quality;
    public UIPanel vidio_quality;
    public GameObject radioButton;
    public UIInput roomInput;

    public string roomId;
    public string msg;

    private JSonManager jsonManager;
    private NGUICommUIController controller;

    void Awake() {
        jsonManager = transform.root.GetComponent<JSonManager>();
        controller = transform.root.GetComponent<NGUICommUIController>();
    }

    // Use this for initialization
    void Start () {
        //设置单选菜单
        SetRadioButton(Database.quality_static, static_quality, 701);
        // Distinct group numbers make each set of toggles exclusive only among themselves.
        SetRadioButton(Database.quality_pano, pano_quality, 702);
        SetRadioButton(Database.quality_vidio, vidio_quality, 703);
    }

    void OnEnable() {
        //判断是否存在"未保存"房间
        if (!Utility.HasContent()) {
            // Every routing in this class resets the state to Normal before switching to the
            // target state.
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.NoRoom);
            return;
        }

        //判断是否保存过当前房间
        if (Database.userInfo.curSaveRoomId == string.Empty) {
            // v_returnState is where NGUIVMController.OnReturn goes after the message; here SaveAs
            // leads the user to save the scene first.
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "需要保存场景后，才能提交渲染申请！";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.SaveAs;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
            return;
        }

        //是否设置过相机
        if(Database.userRenderCameras == null || Database.userRenderCameras.Count == 0) {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "必须在3D场景中设置至少一台相机后，才能提交渲染申请！";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Normal;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
            return;
        }

        roomId = Database.userInfo.curSaveRoomId;
        msg = string.Empty;
        if (roomInput != null) {
            // Fills the name input with an MD5 hash of a random number and the current time, so
            // each opening proposes a different default name.
            roomInput.value = HomeTypeCore.Utility.MD5Encrypt(Random.value.ToString()
                + System.DateTime.Now.ToLocalTime().ToString());
        }
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    public void OnSumbit(string name, bool staticFrame, bool panorama, bool video, bool stereo) {
        // Trimming first makes a name of only spaces count as empty. At least one of still, video
        // or panorama is needed, so stereo alone is rejected; on either failure only msg is set
        // and nothing is sent.
        name = name.Trim();
        if (!staticFrame && !video && !panorama) {
            msg = "必须选择一种渲染类型，才能提交渲染申请！";
            return;
        }
        if (string.IsNullOrEmpty(name)) {
            msg = "请输入渲染名称！";
            return;
        }
        msg = string.Empty;

        //设置渲染类型
        Database.renderTypes = 0;
        if (staticFrame)
            Database.renderTypes |= RenderTypes.StaticFrame;
        if (video)
            Database.renderTypes |= RenderTypes.Animation;
        if (panorama)
            Database.renderTypes |= RenderTypes.Panorama;
        if (stereo)
            Database.renderTypes |= RenderTypes.Stereo;

        CameraDesignController design;
        CameraViewController view;
        // A design camera takes precedence and supplies its own XML; otherwise, with a view
        // camera, the scene is saved from Database.pd as a 3D scene. With neither, xmlDoc stays
        // null and no request is sent.
        Utility.FindControlCamera(out design, out view);
        //提交数据
        WWWForm fm = new WWWForm();
        fm.AddField("tradeId", Database.tradeId_addRendering);
        fm.AddField("roomId", Database.userInfo.curSaveRoomId);
        fm.AddField("renderingName", name);
        System.Xml.XmlDocument xmlDoc = null;
        if (design != null) {
            xmlDoc = design.GetXmlDocument();
            fm.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(xmlDoc)));
        } else if (view != null) {
            xmlDoc = Database.xmlManager.SaveContent(Database.pd.polygons, Database.pd, XMLManager.SceneType.D3, false);
            fm.AddField("xmlFile", System.Convert.ToBase64String(HomeTypeCore.Utility.GetXMLByte(xmlDoc)));
        }
        if (xmlDoc != null && jsonManager != null) {
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, fm, this, "AddRenderingCallback"));
        }
	}

    void AddRenderingCallback() {
        // Success needs parsed JSON whose return code equals the success value; the new
        // renderingId is then appended to curRenderIDs, which is created on first use.
        if (jsonManager != null && jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success) {
            if (Database.userInfo.curRenderIDs == null) {
                Database.userInfo.curRenderIDs = new List<string>();
            }
            Database.userInfo.curRenderIDs.Add(jsonManager.jsonData["renderingId"].ToString());

            controller.v_joy = true;
            controller.v_angry = false;
            controller.v_warn = false;
            controller.v_message = "渲染申请提交成功！请等待返回渲染结果。";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Normal;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
        } else {
            // Without a parsed response the message falls back to a network error text; the return
            // state RenderSubmit brings the user back to this panel to try again.
            string errorMessage = jsonManager.jsonData != null ? jsonManager.jsonData[Database.retMsg].ToString() : "网络故障。";
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "渲染申请提交失败！" + System.Environment.NewLine + errorMessage;
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.RenderSubmit;
            controller.SetState(NGUICommUIController.UIState.Normal);
            controller.SetState(NGUICommUIController.UIState.VersatileMessage);
        }
    }

    //设置单选菜单
    void SetRadioButton(string[] texts, UIPanel panel, int group) {
        // Adds one toggle prefab per string under the panel; each passes its own GameObject to
        // OnToggleChange, and the first is switched on so every group starts with a selection.
        for (int i = 0; i < texts.Length; i++) {
            GameObject go = NGUITools.AddChild(panel.gameObject, radioButton);
            UIToggle toggle = go.GetComponent<UIToggle>();
            toggle.group = group;
            EventDelegate ed = new EventDelegate(this, "OnToggleChange");
            var param = new EventDelegate.Parameter();
            param.obj = go;
            ed.parameters = new EventDelegate.Parameter[] { param };
            toggle.onChange.Add(ed);
            if (i == 0) {
                toggle.value = true;
            }
            UILabel label = go.GetComponentInChildren<UILabel>();
            label.text = texts[i];
            // For isTouch values other than "T" and "W" the label is sized from its character
            // count at 13 by 14, so 4 characters give 52x14, and the collider is resized to
            // follow.
            if (Database.isTouch != "T" && Database.isTouch != "W") {
                label.SetDimensions(texts[i].Length * 13, 14);
                label.ResizeCollider();
            }
        }
        // Lets the UITable lay out the newly added toggles.
        panel.GetComponent<UITable>().repositionNow = true;
    }

    public void OnToggleChange(GameObject obj) {
        // Only a toggle turning on writes a value. The parent panel's GameObject name picks the
        // Database field, so panel names must match these cases; any other name is ignored.
        bool value = obj.GetComponent<UIToggle>().value;
        if (value) {
            string text = obj.GetComponentInChildren<UILabel>().text;
            switch (obj.transform.parent.name) {
                case "static_quality":
                    Database.selStaticQuality = text;
                    break;
                case "pano_quality":
                    Database.selPanoQuality = text;
                    break;
                case "vidio_quality":
                    Database.selVidioQuality = text;
                    break;
            }
        }
    }
}
