/*
 * Sends user feedback to the server and reports the result through the message dialog of the
 * NGUICommUIController on the UI root. Submitting checks the input and posts a form through the
 * JSonManager on the same root. The reply is handled by Feedback_Callback, whose name is passed to
 * SendRequest as a string.
 */
using System;
using UnityEngine;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using LitJson;

public class NGUIFeedbackController : UnityEngine.MonoBehaviour
{
    public string feedbackMsg;

    private JSonManager jsonManager;

    private NGUICommUIController controller;

    void Awake()
    {
        this.jsonManager = this.transform.root.GetComponent<JSonManager>();
        this.controller = this.transform.root.GetComponent<NGUICommUIController>();
    }

    void OnEnable()
    {
        // Clears the validation text each time the panel is shown.
        feedbackMsg = string.Empty;
    }


    public void OnSubmitFeedback(string content, string name, string contact)
    {
        content = content.Trim();
        name = name.Trim();
        contact = contact.Trim();

        // Content and contact are required after trimming, while name may be empty; on failure
        // only feedbackMsg is set and nothing is sent.
        if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(contact))
        {
            feedbackMsg = "内容和联系方式不能为空!";
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_saveFeedback);
            form.AddField("feedback", content);
            form.AddField("trueName", name);
            form.AddField("contact", contact);

            if (this.jsonManager != null)
            {
                StartCoroutine(this.jsonManager.SendRequest(Database.jsonURL, form, this, "Feedback_Callback"));
            }
        }
    }
    /// <summary>
    /// 反馈回调 根据成功与失败显示不同界面
    /// </summary>
    private void Feedback_Callback()
    {
        if (this.jsonManager.jsonData != null && this.jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            controller.v_joy = true;
            controller.v_angry = false;
            controller.v_warn = false;
            controller.v_message = "提交成功！谢谢。";
            controller.v_cancelbutton = false;
            // After the message, success returns to Normal; failure returns to the feedback form
            // so the user can send again.
            controller.v_returnState = NGUICommUIController.UIState.Normal;
        }
        else
        {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "提交失败！请再试一次。";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Feedback;
        }
        controller.SetState(NGUICommUIController.UIState.Normal);
        controller.SetState(NGUICommUIController.UIState.VersatileMessage);
    }
}
