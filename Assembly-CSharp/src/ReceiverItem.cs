/*
 * 一个信号接收者：the GameObject that receives and the name of the method SignalSends calls on
 * it.
 */
using System;
using UnityEngine;

[Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public string action;
}
