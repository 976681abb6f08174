/*
 * Animates a loading icon in one of two modes chosen by type. Sequence loads every Texture2D under
 * the Resources path textureResource and cycles them on the UITexture. SimpleRotate turns the
 * UISprite on the child named rotaAnim. Set prepares the chosen mode and Update drives it, so
 * after changing type or textureResource, Set must be called again.
 */
using System;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using LitJson;

[UnityEngine.RequireComponent(typeof(UITexture))]
public class NGUIGIFcs : UnityEngine.MonoBehaviour {

    public enum AnimPlayType                 //播放方式
    {
        Sequence,                       //序列播放无效果
        SimpleRotate                     //简单旋转
    }
    ////////////////////////////////////
    ///////////序列播放///////************
    ////////////////////////////////////
    public string textureResource;                    //图片id
    public AnimPlayType type;        
    private UnityEngine.Texture2D[] anim;                          //texture数组
    private int nowFram;                            //当前帧
    private int mFrameCount;                        //帧数
    private float time;
    private int index;
    private UITexture uiTexture;
    /// <summary>
    /// Both modes step at most once per Update, once at least 1/24 s (about 0.042 s) has built up.
    /// </summary>
    private float fps = 24;

    ////////////////////////////////////
    /////////简单旋转/////////***********
    ////////////////////////////////////
    private float angle = -10f;

    private UISprite rotaAnim;

    
	// Use this for initialization
	void Start () {
        Set();
	}

    public void Set()
    {
        if (type == AnimPlayType.Sequence)
        {
            SetAnim();
        }
        else if (type == AnimPlayType.SimpleRotate)
        {
            SetRotaAnim();
        }
    }

    /// <summary>
    /// Update is called every frame
    /// </summary>
    public void Update()
    {
        if (type == AnimPlayType.Sequence)
        {
            ActivAnim();
        }
        else if (type == AnimPlayType.SimpleRotate)
        {
            ActivRotaAnim();
        }
    }

    /// <summary>
    /// 序列帧初始化
    /// </summary>
    private void SetAnim()
    {
        anim = UnityEngine.Resources.LoadAll<UnityEngine.Texture2D>(textureResource);
        mFrameCount = anim.Length;
        uiTexture = this.GetComponent<UITexture>();
    }

    /// <summary>
    /// 序列帧播放
    /// </summary>
    private void ActivAnim()
    {
        if (anim == null || anim.Length == 0 || uiTexture == null) return;
        this.time += UnityEngine.Time.deltaTime;
        if (time>= 1.0f / fps)
        {
            nowFram++;
            time = 0.0f;
            // The counter only grows and the modulo wraps it: with 12 frames, step 25 shows frame
            // 1.
            index = nowFram % mFrameCount;
            uiTexture.mainTexture = anim[index];
        }
    }

    /// <summary>
    /// 旋转UI初始化
    /// </summary>
    private void SetRotaAnim()
    {
        // A missing child or sprite is swallowed here, leaving rotaAnim null, so no rotation runs.
        try
        {
            rotaAnim = this.transform.FindChild("rotaAnim").GetComponent<UISprite>();
            uiTexture = this.GetComponent<UITexture>();
        }
        catch
        {

        }
    }

    /// <summary>
    /// 旋转播放
    /// </summary>
    private void ActivRotaAnim()
    {
        if(rotaAnim == null) return;
        time += UnityEngine.Time.deltaTime;
        if(time >= 1.0f/fps )
        {
            time = 0.0f;
            rotaAnim.transform.Rotate(UnityEngine.Vector3.forward, angle);
        }
    }
}
