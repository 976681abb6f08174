/*
 * Clamps a value to [min, max]; when min exceeds max, max wins.
 */
using HomeTypeCore;
using System.Windows.Forms;
using UnityEngine;

public static partial class Utility {

   
    public static float GetLimitValue(float value, float min, float max) {
        return Mathf.Min(max, Mathf.Max(min, value));
    }

    
}
