/*
 * Runs named animations each frame: AddAnim stores an AnimData under its name, and Update applies
 * it either to a camera's viewport rectangle or to a transform's position and rotation. Finished
 * entries are removed and their type is reported through completed. The values themselves come
 * from the AnimData's Get methods; this class only applies them and decides when an entry is done.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimManager : MonoBehaviour
{
    public delegate void CompletedDelegate(string type);
    private Dictionary<string, HomeTypeCore.AnimData> animDatas = null;

    public CompletedDelegate completed = null;

    public GUITexture border;

    public void Completed(string type)
    {
    }

    void Awake()
    {
        animDatas = new Dictionary<string, HomeTypeCore.AnimData>();
        // The empty default handler keeps completed non-null; other code can assign its own
        // handler to react when an animation ends.
        completed = new CompletedDelegate(Completed);
    }

    public void AddAnim(object obj)
    {
        // Anything that is not an AnimData is ignored, and an animation with a name already
        // present replaces the earlier one, so two moves on the same target never run together.
        HomeTypeCore.AnimData anim = obj as HomeTypeCore.AnimData;
        if (anim != null)
        {
            if (animDatas.ContainsKey(anim.name))
            {
                animDatas.Remove(anim.name);
            }
            animDatas.Add(anim.name, anim);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animDatas.Count > 0)
        {
            // The keys are copied into a list so that entries can be removed in the second loop
            // without breaking the enumeration.
            List<string> pendRemve = new List<string>();
            pendRemve.AddRange(animDatas.Keys);

            foreach (string key in pendRemve)
            {
                if (animDatas[key].camera != null)
                {
                    animDatas[key].camera.rect = animDatas[key].GetRect();
                    // The border is sized to the viewport in pixels; for example, a rect width of
                    // 0.5 on a 1920-pixel screen gives 960. Every camera animation writes the same
                    // border, so the last one processed wins.
                    float width = Screen.width * animDatas[key].camera.rect.width;
                    float height = Screen.height * animDatas[key].camera.rect.height;
                    border.pixelInset = new Rect(0, 0, width, height);
                }
                else if (animDatas[key].targetTransform != null)
                {
                    animDatas[key].targetTransform.position = animDatas[key].GetPosition();
                    animDatas[key].targetTransform.rotation = animDatas[key].GetRotation();
                }
                else
                {
                    // An entry with neither a camera nor a transform gets an interval of 1, so the
                    // second loop removes it.
                    animDatas[key].interval = 1.0f;
                }
            }

            foreach (string key in pendRemve)
            {
                // An entry ends when its interval reaches 1, or when endp and endq are both
                // exactly 1.
                if (animDatas[key].interval >= 1.0f ||
                    (animDatas[key].endp == 1.0f && animDatas[key].endq == 1.0f))
                {
                    if (completed != null)
                    {
                        completed(animDatas[key].type);
                    }
                    animDatas.Remove(key);
                }
            }
        }
    }
}
