/*
 * Counts down ten seconds from each enable, then leaves the message panel for the return state
 * held by the shared controller. OnCancel goes back to Normal without using the return state.
 */
using UnityEngine;

public class NGUIVMController : MonoBehaviour {

    private JSonManager jsonManager;
    private NGUICommUIController controller;
    public string timeString;
    private float startTime;
    private float interval = 10f;

    void OnEnable() {
        startTime = Time.time;
    }

    void Awake() {
        jsonManager = transform.root.GetComponent<JSonManager>();
        controller = transform.root.GetComponent<NGUICommUIController>();
    }

    public void OnReturn() {
        controller.SetState(NGUICommUIController.UIState.Normal);
        // A Null return state leaves the UI at Normal.
        if (controller.v_returnState != NGUICommUIController.UIState.Null) {
            controller.SetState(controller.v_returnState);
        }
    }

    void Update() {
        var timeSpan = Time.time - startTime;
        var surPlus = interval - timeSpan;
        // Remaining whole seconds for display; "f0" rounds, so 3.6 shows as "4".
        timeString = surPlus.ToString("f0");
        if (surPlus <= 0) {
            OnReturn();
        }
    }

    public void OnCancel() {
        controller.SetState(NGUICommUIController.UIState.Normal);
    }

}
