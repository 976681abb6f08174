/*
 * Turns a pan gesture on a UI ball into walking input for a first-person controller. While the pan
 * is active, the ball follows the finger within a radius of constraintRadius pixels, and the
 * offset from its rest point, divided by that radius, becomes axis. Update passes axis on every
 * frame and lets it decay toward zero. When the pan ends, the ball snaps back to its rest point.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class TripNavigationBallController : MonoBehaviour
{

    public GameObject firstPersonController;

    SimplePanGesture panGesture;
    Vector3 initScreenPos;
    Vector3 initPos;
    new Camera camera;
    bool ispaning = false;
    NetFPSInputController fpController;
    float constraintRadius = 80;
    /// <summary>
    /// -Vector3.one marks the idle state, in which Update sends nothing.
    /// </summary>
    Vector3 axis = -Vector3.one;

    void Start()
    {
        panGesture = GetComponent<SimplePanGesture>();
        panGesture.Panned += PanHandler;
        panGesture.PanCompleted += PanCompletedHandler;
        camera = GetComponent<UISprite>().anchorCamera;
        initPos = transform.position;
        // The rest point is captured once here, so moving the ball's anchor later on would throw
        // off the offsets.
        initScreenPos = camera.WorldToScreenPoint(initPos);
        fpController = firstPersonController.GetComponent<NetFPSInputController>();
    }

    void OnDestroy()
    {
        panGesture.Panned -= PanHandler;
        panGesture.PanCompleted -= PanCompletedHandler;
    }

    void Update()
    {

        if (axis != -Vector3.one)
        {
            fpController.TouchEvent(axis);
            // Each frame axis moves a Time.deltaTime fraction of the way to zero. Once it is
            // within 0.01, it returns to the idle marker.
            axis = Vector3.Lerp(axis, Vector3.zero, Time.deltaTime);
            if (Vector3.Distance(axis, Vector3.zero) < 0.01f)
            {
                axis = -Vector3.one;
            }
        }
    }

    void PanHandler(object sender, System.EventArgs e)
    {
        Vector3 p = Constraint(panGesture.ScreenPosition, constraintRadius);
        Vector3 pos = camera.ScreenToWorldPoint(p);
        transform.position = pos;
        // A finger 40 px to the right of the rest point gives (0.5, 0, 0).
        axis = (p - initScreenPos) / constraintRadius;
    }

    void PanCompletedHandler(object sender, System.EventArgs e)
    {
        // Only the ball is reset here; axis keeps decaying in Update.
        transform.position = initPos;
    }

    Vector3 Constraint(Vector3 mpos, float r)
    {
        Vector3 vectorToMouse = mpos - initScreenPos;
        // The distance is capped at r, so a touch 200 px away passes d = 80.
        float d = Mathf.Min(r, Vector3.Distance(mpos, initScreenPos));
        Vector3 fixedPos = HomeTypeCore.Utility.MovePointAlongDir(initScreenPos, vectorToMouse, d);

        return fixedPos;
    }

}
