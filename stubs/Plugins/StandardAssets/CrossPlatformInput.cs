// Stand-in for CrossPlatformInput (Unity Sample Assets): the input wrapper; on this desktop player it reads UnityEngine.Input.
using UnityEngine;

public static class CrossPlatformInput
{
    public static float GetAxis(string name)
    {
        return Input.GetAxis(name);
    }

    public static bool GetButton(string name)
    {
        return Input.GetButton(name);
    }
}
