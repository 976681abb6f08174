using UnityEngine;

public class NGUISweepInfoController : MonoBehaviour {

    public TweenScale scale;
    public UILabel label;

    private bool runTimer;
    private float startTime;
    private float interval = 1f;

    public void OnRun() {
        runTimer = false;
        scale.ResetToBeginning();
        scale.from = Vector3.one * 40f;
        scale.to = Vector3.one;
        scale.duration = 0.4f;
        scale.PlayForward();
    }

    void Update() {
        if (runTimer && Time.time - startTime > interval) {
            runTimer = false;
            NGUITools.SetActive(gameObject, false);
        }
    }

    public void OnFinished() {
        runTimer = true;
        startTime = Time.time;
    }
}
