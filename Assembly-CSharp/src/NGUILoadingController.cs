/*
 * Shows a loading bar and message: OnChange turns a progress value into a bar length out of 290
 * and hides or shows the panel and bar. The whole object is hidden only when there is no message
 * and no bar, so other screens pass 1.0 with a message of " " to show the message area alone and
 * 1.0 with an empty string to hide everything.
 */
using UnityEngine;

public class NGUILoadingController : NGUIGIFcs
{
    public UISprite panel;
    public UISprite pointer;
    public UILabel message;

    private int height;
    private int length = 290;
    private int curLenth;
    private string curMessage;

    Rect rect;

    void Awake()
    {
        // The bar's height is kept fixed and only its width changes with progress.
        height = (int)pointer.CalculateBounds().size.y;
    }

    // Use this for initialization
    void Start()
    {
        Set();

        // The height is read again after the base class's Set().
        height = (int)pointer.CalculateBounds().size.y;
    }

    // Update is called once per frame
    void Update()
    {
        // The base animation is not advanced while the object is inactive.
        if (!gameObject.activeSelf)
        {
            return;
        }

        base.Update();
    }

    void SetShow()
    {
        bool isNullMessage = string.IsNullOrEmpty(curMessage);
        bool isPointer = curLenth != -1;
        bool isActive = isNullMessage == false || isPointer == true;

        NGUITools.SetActive(this.gameObject, isActive);
        if (this.gameObject.activeSelf)
        {
            NGUITools.SetActive(panel.gameObject, isPointer);
            NGUITools.SetActive(pointer.gameObject, isPointer);
            // The bar is at least 12 wide, e.g. progress 0.02 gives 5 and is drawn as 12.
            curLenth = Mathf.Max(12, curLenth);
            pointer.SetDimensions(curLenth, height);
            message.text = curMessage;
        }
    }

    public void OnChange(float progress, string message)
    {
        // Progress in [0, 1) gives a width, e.g. 0.5 gives 145; 1 or more, or a negative value,
        // gives -1, which hides the bar.
        curLenth = progress >= 0 && progress < 1 ? (int)(progress * length) : -1;
        curMessage = message;

        SetShow();
    }
}
