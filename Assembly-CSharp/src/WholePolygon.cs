/*
 * Pairs an outer profile point list with a list of hole outlines.
 */
using UnityEngine;
using System.Collections.Generic;
public class WholePolygon
{
    public List<Vector3> profile;
    public List<List<Vector3>> holes;
}
