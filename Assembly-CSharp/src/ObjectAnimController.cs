/*
 * Builds an "open" animation clip at runtime and drives a timed open-then-close cycle. SetAnim
 * fills the clip with eased curves that either rotate from identity to Euler(Axis*range) or slide
 * the object by Axis*range over aTime seconds. Play runs the clip forward; the end event freezes
 * it, records the time and starts the parent's controller, and Update reverses the clip after
 * wTime seconds. The event at time 0 clears isEnd, so Play works again once the object is back at
 * the start.
 */
using UnityEngine;

public class ObjectAnimController : MonoBehaviour {
    public AnimationCurve newCurve;
    private Animation anim;
    private AnimationClip clip;
    private float timer;
    private bool startup;
    private bool isEnd;
    public float aTime;
    public float wTime;

    /// <summary>
    /// Requires an Animation component that already has a clip named "open"; its old curves are
    /// cleared before new ones are set.
    /// </summary>
    public void SetAnim(AnimType animType, float aTime, float wTime) {
        this.aTime = aTime;
        this.wTime = wTime;
        anim = GetComponent<Animation>();

        clip = this.anim.GetClip("open");
        clip.ClearCurves();

        Vector3 lr = transform.localRotation.eulerAngles;
        Vector3 lp = transform.localPosition;
        if (animType.act == AnimTypeEnum.Rotation) {
            // The rotation curves start at the identity quaternion rather than the current
            // rotation. For example, Axis (0,1,0) with range 90 ends at quaternion (0, 0.707, 0,
            // 0.707).
            Quaternion eq = Quaternion.Euler(animType.Axis * animType.range);
            AnimationCurve cx = AnimationCurve.EaseInOut(0, 0, aTime, eq.x);
            AnimationCurve cy = AnimationCurve.EaseInOut(0, 0, aTime, eq.y);
            AnimationCurve cz = AnimationCurve.EaseInOut(0, 0, aTime, eq.z);
            AnimationCurve cw = AnimationCurve.EaseInOut(0, 1, aTime, eq.w);
            clip.SetCurve("", typeof(Transform), "localRotation.x", cx);
            clip.SetCurve("", typeof(Transform), "localRotation.y", cy);
            clip.SetCurve("", typeof(Transform), "localRotation.z", cz);
            clip.SetCurve("", typeof(Transform), "localRotation.w", cw);
        } else if (animType.act == AnimTypeEnum.Move) {
            // For example, a local position of (0,0,0), Axis (1,0,0) and range 0.8 slides the
            // object to x = 0.8.
            Vector3 ep = lp + animType.Axis * animType.range;
            AnimationCurve cx = AnimationCurve.EaseInOut(0, lp.x, aTime, ep.x);
            AnimationCurve cy = AnimationCurve.EaseInOut(0, lp.y, aTime, ep.y);
            AnimationCurve cz = AnimationCurve.EaseInOut(0, lp.z, aTime, ep.z);
            clip.SetCurve("", typeof(Transform), "localPosition.x", cx);
            clip.SetCurve("", typeof(Transform), "localPosition.y", cy);
            clip.SetCurve("", typeof(Transform), "localPosition.z", cz);
        }
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.time = aTime;
        animationEvent.functionName = "OnAnimComplete";
        clip.AddEvent(animationEvent);

        // This event also fires when reverse playback reaches the start, which is what re-enables
        // Play.
        AnimationEvent animationEvent2 = new AnimationEvent();
        animationEvent2.time = 0;
        animationEvent2.functionName = "OnAnimReturnStart";
        clip.AddEvent(animationEvent2);
    }

    void Update() {
        // startup is set only by OnAnimComplete, so the object closes itself automatically wTime
        // seconds after it fully opens.
        if (startup && Time.time - timer >= wTime) {
            startup = false;
            AnimationState state = animation["open"];
            state.speed = -1;
            animation.Play("open");
        }
    }

    public void Play() {
        AnimationState state = animation["open"];
        // Ignored while the object is open or waiting to close.
        if (!isEnd) {
            state.speed = 1;
            animation.Play("open");
        }
    }

    void OnAnimReturnStart() {
        isEnd = false;
    }

    void OnAnimComplete() {
        AnimationState state = animation["open"];
        isEnd = true;
        timer = Time.time;
        startup = true;
        // Speed 0 holds the end pose until Update starts the reverse run.
        state.speed = 0;
        // Chains the cycle to the parent object's controller, so nested parts open one after
        // another.
        Transform t = Utility.TransformFindParent(transform);
        if (t != null) {
            t.GetComponent<ObjectAnimController>().Play();
        }
    }

    public void GotoEnd() {
        animation["open"].normalizedTime = 1;
        animation["open"].speed = 0;
        animation.Play("open");
    }

    public void GotoStart() {
        animation["open"].normalizedTime = 0;
        animation["open"].speed = -1;
        animation.Play("open");
    }

    public void Switch() {
        // Speed ±1 means a run is in progress, so the object jumps open; speed 0, set by
        // OnAnimComplete or GotoEnd, makes it jump back to the start.
        if (animation["open"].speed == -1 || animation["open"].speed == 1) {
            GotoEnd();
        } else
            GotoStart();
    }

    public void Open() {
        GotoEnd();
    }

    public void Close() {
        GotoStart();
    }
}

public class AnimType {
    public AnimTypeEnum act;
    public Vector3 Axis;
    public float range;
}
