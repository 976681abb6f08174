/*
 * Makes a render-list link icon clickable when the RenderListInfo it carries has matching content:
 * a video URL, at least one picture, or at least one panorama. An active icon loses every
 * underscore in its sprite name and gets a white UIButton, a collider sized to the sprite and a
 * white tween. Its click calls the callback on receiver by name and passes this GameObject. info
 * must be set before Start.
 */
using UnityEngine;

public class NGUIRenderButtonInfo : MonoBehaviour
{
    public RenderListInfo   info;
    public RenderButtonType type;
    public MonoBehaviour	receiver;
    public string			callback;

    void Start()
    {
        bool isLinkExist = false;
        // Any other button type leaves isLinkExist false, so the icon stays inactive.
        switch (type)
        {
            case RenderButtonType.Ogg: isLinkExist = !string.IsNullOrEmpty(info.videoOggUrl); break;
            case RenderButtonType.Static: isLinkExist = (info.imageCount > 0); break;
            case RenderButtonType.Pano: isLinkExist = (info.solidImageCount > 0); break;
        }

        if (isLinkExist)
        {
            // 去除_ ，变高亮不透明
            UISprite uisprite = GetComponent<UISprite>();
            uisprite.spriteName = uisprite.spriteName.Replace("_", string.Empty);

            UIButton button = NGUITools.AddMissingComponent<UIButton>(gameObject);
            button.defaultColor = Color.white;
            TweenColor color = GetComponent<TweenColor>();

            // From and to are both white, so the tween ends with the icon at full white.
            color.from = Color.white;
            color.to = Color.white;
            color.PlayForward();

            NGUITools.AddMissingComponent<BoxCollider>(gameObject);
            // The collider is sized after the sprite name changes, so it fits the new sprite.
            uisprite.ResizeCollider();

            EventDelegate eventDelegate = new EventDelegate(receiver, callback);
            EventDelegate.Parameter param = new EventDelegate.Parameter();
            param.obj = gameObject;
            eventDelegate.parameters = new EventDelegate.Parameter[] { param };

            button.onClick.Add(eventDelegate);
        }
    }

    void OnDisable()
    {
        info = null;
        receiver = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
