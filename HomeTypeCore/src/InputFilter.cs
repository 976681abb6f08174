/*
 * One frame of filtered mouse and keyboard input, polled from Input by Update and then handed to
 * the cameras and the 3D object editor. Presses and releases are reported on their own frame
 * (mouseDownValue / mouseUpValue = button + 1); a short press without movement is reported as a
 * click on the frame after its release, and two left clicks close together as a double click. The
 * hit is the one its receivers set this frame (none at the start of each frame).
 * While the program is busy all input is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class InputFilter
    {
        public Vector3 mousePosition;
        public Vector3 mouseDowmPosition;           //按下时的位置

        public int mouseDownValue;                  //本帧按下：按键 + 1
        public int mouseUpValue;                    //本帧松开：按键 + 1
        public int mouseDragValue;                  //按住：1 左，2 右，3 中

        public List<KeyCode> keyCodes = new List<KeyCode>();   //按住的键

        public float mx;
        public float my;
        public float scrollWheel;
        public float moveH;
        public float moveV;
        public float deltaTime;

        public RaycastHit hit;

        //单击判定：按下时间与移动距离上限；双击两次单击的间隔上限
        public static float clickTime = 0.3f;
        public static float clickDistance = 4f;
        public static float doubleClickTime = 0.3f;

        int pressedButton = -1;
        float pressTime;
        MouseEvent pendingClick = MouseEvent.None;
        float lastLeftClickTime = -100f;

        static readonly KeyCode[] allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

        public MouseEvent mouseEvent { get; set; }

        public KeyCode keyCodeUp { get; set; }

        public void SetHit(RaycastHit hit)
        {
            this.hit = hit;
        }

        /// <summary>
        /// 每帧调用一次。busy 时清空本帧输入并放弃进行中的按下。
        /// </summary>
        public void Update(bool busy)
        {
            mousePosition = Input.mousePosition;
            mouseDownValue = 0;
            mouseUpValue = 0;
            mouseDragValue = 0;
            mouseEvent = MouseEvent.None;
            keyCodeUp = KeyCode.None;
            hit = new RaycastHit();
            keyCodes.Clear();
            mx = my = scrollWheel = moveH = moveV = 0;
            deltaTime = Time.deltaTime;

            if (busy)
            {
                pressedButton = -1;
                pendingClick = MouseEvent.None;
                return;
            }

            float now = Time.realtimeSinceStartup;

            //上一帧松开的单击在本帧报告
            if (pendingClick != MouseEvent.None)
            {
                mouseEvent = pendingClick;
                pendingClick = MouseEvent.None;
            }

            mx = Input.GetAxis("Mouse X");
            my = Input.GetAxis("Mouse Y");
            scrollWheel = Input.GetAxis("Mouse ScrollWheel");
            moveH = Input.GetAxis("Horizontal");
            moveV = Input.GetAxis("Vertical");

            for (int b = 0; b < 3; b++)
            {
                if (Input.GetMouseButtonDown(b))
                {
                    mouseDownValue = b + 1;
                    mouseDowmPosition = mousePosition;
                    pressedButton = b;
                    pressTime = now;
                    break;
                }
            }

            if (mouseDownValue == 0)
            {
                for (int b = 0; b < 3; b++)
                {
                    if (Input.GetMouseButtonUp(b))
                    {
                        mouseUpValue = b + 1;
                        if (b == pressedButton)
                            pendingClick = ClickOf(b, now);
                        pressedButton = -1;
                        break;
                    }
                }
            }

            if (mouseDownValue == 0 && mouseUpValue == 0)
            {
                for (int b = 0; b < 3; b++)
                {
                    if (Input.GetMouseButton(b))
                    {
                        mouseDragValue = b + 1;
                        break;
                    }
                }
            }

            foreach (KeyCode k in allKeys)
            {
                if (k == KeyCode.None)
                    continue;
                if (Input.GetKey(k) && !keyCodes.Contains(k))
                    keyCodes.Add(k);
                if (keyCodeUp == KeyCode.None && Input.GetKeyUp(k))
                    keyCodeUp = k;
            }
        }

        //松开时是否构成单击（左键可能成为双击）
        MouseEvent ClickOf(int button, float now)
        {
            if (now - pressTime > clickTime)
                return MouseEvent.None;
            if ((mousePosition - mouseDowmPosition).magnitude > clickDistance)
                return MouseEvent.None;

            if (button == 0)
            {
                if (now - lastLeftClickTime <= doubleClickTime)
                {
                    lastLeftClickTime = -100f;
                    return MouseEvent.DoubleClick;
                }
                lastLeftClickTime = now;
                return MouseEvent.LeftClick;
            }
            if (button == 1)
                return MouseEvent.RightClick;
            return MouseEvent.MiddleButton;
        }
    }
}
