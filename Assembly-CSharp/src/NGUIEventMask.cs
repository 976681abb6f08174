/*
 * Sets the shared intercept flag while hovered, so drops released here place nothing.
 */
using System;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using LitJson;

public class NGUIEventMask : UnityEngine.MonoBehaviour
{
    public void OnHover(bool isOver)
    {
        Database.nguiEventIntercept = isOver;
    }
}
