/*
 * 信号发送器：把一个消息交给 receives 中的每个接收者。Each receiver gets
 * SendMessage(action, payload, DontRequireReceiver) on its GameObject, so a receiver without the
 * named method is skipped silently, and an empty or null receiver entry is skipped as well. Set in
 * the inspector as a serialized field, or built in code with new SignalSends().
 */
using System;
using UnityEngine;

[Serializable]
public class SignalSends
{
    /// <summary>
    /// 接收者列表；callers may change receives[0].action just before a send.
    /// </summary>
    public ReceiverItem[] receives;

    /// <summary>
    /// 发送信号. sender is the sending script and is not passed on; only payload reaches the
    /// receiver's method.
    /// </summary>
    public void SendSigna(object sender, object payload)
    {
        if (receives == null)
        {
            return;
        }
        foreach (ReceiverItem item in receives)
        {
            if (item == null || item.receiver == null || string.IsNullOrEmpty(item.action))
            {
                continue;
            }
            item.receiver.SendMessage(item.action, payload, SendMessageOptions.DontRequireReceiver);
        }
    }
}
