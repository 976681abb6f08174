/*
 * Polls the server for finished renders. Every interval seconds, while pending render ids exist,
 * it sends one query per pending id plus one with an empty id. num counts the outstanding replies,
 * and the round ends when all have answered.
 */
using UnityEngine;
using System.Collections.Generic;

using HomeTypeCore;

public class NGUIDetectRenderResult : MonoBehaviour
{

    private JSonManager jsonManager;

    private NGUICommUIController commController;

    private float lasttime;
    private float interval = 120;

    private bool doing = false;

    private int num = 0;

    void Awake()
    {
        this.jsonManager = this.transform.FindChild("DetectRender").GetComponent<JSonManager>();
        commController = FindObjectOfType<NGUICommUIController>();
    }

    void Update()
    {
        // lasttime starts at 0, so the first round starts once Time.time passes 120 seconds.
        if(Database.userInfo.curRenderIDs != null 
           && Time.time - lasttime > interval 
           && !doing
           )
        {
            doing = true;
            // Two pending ids give num 3; the third reply brings it to 0 and restarts the timer.
            num = Database.userInfo.curRenderIDs.Count+1;
            foreach (string id in Database.userInfo.curRenderIDs)
            {
                StartDetect(id);
            }

            StartDetect(string.Empty);
        }
    }

    private void StartDetect(string id)
    {
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingImage);
        form.AddField("renderingId", id);
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete", id));
    }

    private void GetComplete()
    {
        if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString()== Database.respond_success)
        {
            // Each successful reply overwrites the new-result flags, so the last one decides them;
            // the id held in param is dropped from the pending list.
            bool isnew = jsonManager.jsonData["imageList"].Count>0;
           
            if(jsonManager.param != null)
            {
                Database.userInfo.curRenderIDs.Remove(jsonManager.param as string);
                Database.isNewRenderResult = isnew;
                commController.showResult = isnew;
            }
        }

        num--;

        Report();
    }

    private void Report()
    {
        if(num == 0)
        {
            lasttime = Time.time;
            doing = false;
        }
    }
}
