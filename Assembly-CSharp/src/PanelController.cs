/*
 * 旧版 tk2d 按钮组的基类. buttons are the normal buttons and buttons_ the pressed-state twins
 * (same index, drawn in front). A click, heard on the tk2d button's ButtonUpEvent, records the
 * button in curClick, shows only its twin and calls HandleEvent, which the subclasses override.
 * Reset clears the choice; ForceBuild re-wires the buttons after they were replaced in code.
 */
using UnityEngine;

public class PanelController : MonoBehaviour
{
    public tk2dButton[] buttons;
    public tk2dButton[] buttons_;

    /// <summary>
    /// 当前点击的按钮，未点击时为 null
    /// </summary>
    public tk2dButton curClick;

    /// <summary>
    /// 允许子类在模式改变后复位一次
    /// </summary>
    public bool AgreeReset;

    /// <summary>
    /// 按钮在抬起时响应
    /// </summary>
    public bool UpEvent = true;

    protected void Start()
    {
        ForceBuild();
        Init();
    }

    public virtual void Init()
    {
    }

    protected virtual void HandleEvent()
    {
    }

    /// <summary>
    /// 重新绑定按钮事件并隐藏所有按下状态
    /// </summary>
    public void ForceBuild()
    {
        Bind(buttons);
        Bind(buttons_);
        ShowPressed(-1);
    }

    void Bind(tk2dButton[] bs)
    {
        if (bs == null)
        {
            return;
        }
        foreach (tk2dButton b in bs)
        {
            if (b != null)
            {
                b.ButtonUpEvent -= OnButton;
                b.ButtonUpEvent += OnButton;
            }
        }
    }

    void OnButton(tk2dButton source)
    {
        // 点击按下状态的按钮等同于点击对应的按钮
        int index = IndexOf(buttons_, source);
        if (index >= 0 && buttons != null && index < buttons.Length)
        {
            source = buttons[index];
        }
        OnClick(source);
    }

    public void OnClick(tk2dButton button)
    {
        curClick = button;
        ShowPressed(IndexOf(buttons, button));
        HandleEvent();
    }

    /// <summary>
    /// 按名字点击按钮；没有该按钮时不做任何事
    /// </summary>
    public void ClickButton(string name)
    {
        if (buttons == null)
        {
            return;
        }
        foreach (tk2dButton b in buttons)
        {
            if (b != null && b.name == name)
            {
                OnClick(b);
                return;
            }
        }
    }

    public void Reset()
    {
        curClick = null;
        ShowPressed(-1);
    }

    void ShowPressed(int index)
    {
        if (buttons_ == null)
        {
            return;
        }
        for (int i = 0; i < buttons_.Length; i++)
        {
            if (buttons_[i] != null)
            {
                buttons_[i].gameObject.SetActive(i == index);
            }
        }
    }

    static int IndexOf(tk2dButton[] bs, tk2dButton b)
    {
        if (bs == null || b == null)
        {
            return -1;
        }
        for (int i = 0; i < bs.Length; i++)
        {
            if (bs[i] == b)
            {
                return i;
            }
        }
        return -1;
    }
}
