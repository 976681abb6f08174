/*
 * Adds pan, scale, rotate and long-press gestures to its object at Start and subscribes to the pan
 * and long-press events.
 */
using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// 变大，变小，拖动
/// </summary>
public class TouchObjectController : MonoBehaviour
{
    private  TouchScript.Gestures.Simple.SimplePanGesture panGesture;
    private  TouchScript.Gestures.Simple.SimpleScaleGesture scaleGesture;
    private  TouchScript.Gestures.Simple.SimpleRotateGesture rotateGesture;
    private LongPressGesture longGesture;

    void Start()
    {
        panGesture = gameObject.AddComponent<TouchScript.Gestures.Simple.SimplePanGesture>();
        scaleGesture = gameObject.AddComponent<TouchScript.Gestures.Simple.SimpleScaleGesture>();
        rotateGesture = gameObject.AddComponent<TouchScript.Gestures.Simple.SimpleRotateGesture>();
        longGesture = gameObject.AddComponent<LongPressGesture>();

        panGesture.Panned += PanHandler;
        longGesture.LongPressed += LongHandler;
    }

    /// <summary>
    /// Unsubscribes through fields that are set only in Start, so Start must have run before this.
    /// </summary>
    private void OnDestroy()
    {
        panGesture.Panned -= PanHandler;
        longGesture.LongPressed -= LongHandler;
    }

    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PanHandler(object sender, System.EventArgs e)
    {
    }

    private void LongHandler(object sender, System.EventArgs e)
    {
    }


    void Update()
    {

    }
}
