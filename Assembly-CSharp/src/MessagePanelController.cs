/*
 * Shows a countdown and a hint text with OnGUI, and closes the parent window through
 * CommUIController when the count reaches zero. StartTime, also called from Awake, restarts the
 * count. CloseTime stops the count and hides the number.
 */
using UnityEngine;

public class MessagePanelController : MonoBehaviour
{
    private Rect rect;
    private Rect hintRect;
    private float st;
    private string time = string.Empty;
    private float limitTime = 10f;
    private bool useTime = true;
    private string hintInfo = string.Empty;

    void Awake()
    {
        StartTime();
    }

    void Start()
    {
        rect = new Rect(700f, 320f, 20f, 30f);
        hintRect = new Rect(387f, 374f, 300f, 30f);

    }

    void Update()
    {
        if (!useTime)
            return;
        float reTime = limitTime - (Time.time - st);
        time = reTime.ToString("f0");
        // f0 rounds, so with limitTime 10 the window closes roughly half a second before ten
        // seconds have passed.
        if (time == "0")
        {
            transform.parent.GetComponent<NGUICommUIController>().OnCloseWindow();
        }
    }

    public void StartTime()
    {
        st = Time.time;
        useTime = true;
    }

    public void CloseTime()
    {
        useTime = false;
    }

    public void SetHintInfo(string h)
    {
        hintInfo = h;
    }

    void OnGUI()
    {
        if (useTime)
        {
            GUI.Label(rect, time);
        }
        GUI.Label(hintRect, hintInfo);
    }
}
