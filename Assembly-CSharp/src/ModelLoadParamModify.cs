/*
 * Keeps objects attached to a polygon's walls in step when those wall segments move. The first
 * Modity call records a snapshot of the segments and returns the string unchanged. Each later call
 * compares every current segment with the snapshot by position in the list. For every
 * parenthesised load entry whose adhere names that wall's index pair, it rotates the entry by the
 * change in wall direction and re-projects its position onto the moved wall, rewriting the stored
 * param string. The snapshot is then replaced with the current segments.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class ModelLoadParamModify {
    Polygon p;
    string param;
    List<Vector3> lastVS;
    List<PolySegment> lastPolySegment;

    public ModelLoadParamModify(Polygon p) {
        this.p = p;
    }

    /// <summary>
    /// Null or empty input is returned at once, and the snapshot is left unchanged.
    /// </summary>
    public string Modity(string param) {
        this.param = param;
        if (string.IsNullOrEmpty(param)) return param;
        if (lastPolySegment == null) {
            lastPolySegment = CopySegment(p.polySegment);
        }
        else {
            // When the segment count changes, the snapshot is reset to the current segments, so
            // this call finds no movement and nothing is rewritten.
            if (p.polySegment != null && lastPolySegment.Count != p.polySegment.Count)
                lastPolySegment = CopySegment(p.polySegment);
            CalculateDeviation(p.polySegment);
        }
        return this.param;
    }

    List<PolySegment> CopySegment(List<PolySegment> seg) {

        List<PolySegment> pss = new List<PolySegment>();
        if (seg != null) {
            foreach (var i in seg) {
                var ps = new PolySegment(i.p0, i.p1);
                ps.p0.v = i.p0.v;
                ps.p1.v = i.p1.v;
                pss.Add(ps);
            }
        }
        return pss;
    }

    void CalculateDeviation(List<PolySegment> seg) {
        try {
            List<PolySegment> pss = CopySegment(seg);
            // Segment i is compared with snapshot segment i, so both lists must keep the same
            // order.
            for (int i = 0; i < seg.Count; i++) {
                string[] findParam = Find(pss[i].p0.index, pss[i].p1.index);
                string[] pss2 = new string[findParam.Length];
                findParam.CopyTo(pss2, 0);
                Vector3 lastDir = (lastPolySegment[i].p1.v - lastPolySegment[i].p0.v).normalized;
                Vector3 dir = (pss[i].p1.v - pss[i].p0.v).normalized;
                Vector3 crossV = Vector3.Cross(dir, lastDir);
                // The sign comes from the cross product's z. For example, a wall direction turning
                // from (1,0,0) to (0,1,0) gives a cross z of -1, so the offset is -90.
                float angleOffset = Vector3.Angle(lastDir, dir) * Mathf.Sign(crossV.z);
                if (angleOffset != 0) {
                    for (int j = 0; j < findParam.Length; j++) {
                        pss2[j] = ModifyRotation(angleOffset, pss2[j]);
                    }
                }

                // Positions are re-projected only when an endpoint changed exactly.
                if (!(Equals(pss[i].p0.v, lastPolySegment[i].p0.v) && Equals(pss[i].p1.v, lastPolySegment[i].p1.v))) {
                    // Segment points lie in XY; mapping y to z puts them on the ground plane used
                    // by the stored world positions.
                    Vector3 stv0 = ConvertPlaneToXZ(lastPolySegment[i].p0.v);
                    Vector3 stv1 = ConvertPlaneToXZ(lastPolySegment[i].p1.v);
                    Vector3 newv0 = ConvertPlaneToXZ(pss[i].p0.v);
                    Vector3 newv1 = ConvertPlaneToXZ(pss[i].p1.v);
                    for (int j = 0; j < findParam.Length; j++) {
                        pss2[j] = ModifyPosition(stv0, stv1, newv0, newv1, pss2[j]);
                    }
                }
            }

            lastPolySegment = CopySegment(pss);
        }
        catch (System.Exception err) { 
            Debug.LogError(err.ToString());
        }
    }

    string ModifyRotation(float angleOffset, string param) {
        Dictionary<string, List<string>> paramV = HomeTypeCore.Utility.ParseKeyValueRegex(param);
        string value = param;
        if (paramV.ContainsKey("rotation")) {
            Quaternion quaternion = HomeTypeCore.Utility.ParseRotation(paramV["rotation"][0]);
            string original = HomeTypeCore.Utility.GetToString(quaternion, Database.floatPrecision);
            // The wall's turn is applied about the world Y axis, before the existing rotation.
            Quaternion newrotation = Quaternion.Euler(0, angleOffset, 0) * quaternion;
            string newr = HomeTypeCore.Utility.GetToString(newrotation, Database.floatPrecision);
            // Replace matches the re-formatted original text, so the entry changes only if that
            // text appears exactly as stored.
            value = param.Replace("rotation=" + original, "rotation=" + newr);
            Debug.Log("rotation=" + original + ",rotation=" + newr);
            // The rewrite goes into the whole param, and the returned entry feeds the position
            // step.
            this.param = this.param.Replace(param, value);
        }
        return value;
    }

    Vector3 ConvertPlaneToXZ(Vector3 v) {
        v.z = v.y; v.y = 0;
        return v;
    }

    string ModifyPosition(Vector3 lv0, Vector3 lv1, Vector3 cv0, Vector3 cv1, string param) {
        Dictionary<string, List<string>> paramV = HomeTypeCore.Utility.ParseKeyValueRegex(param);
        string value = param;
        if (paramV.ContainsKey("position")) {
            Vector3 position = HomeTypeCore.Utility.ParseVector<Vector3>(paramV["position"][0]);
            Vector3 p2 = position; float h = position.y; 
            p2.y = 0;
            float t;
            // t is the foot point's fraction along the old wall. Lerp keeps the same fraction on
            // the new wall, so t = 0.25 lands a quarter of the way from cv0.
            Vector3 fp = GeometryLib.GetFootpoint(p2, lv0, lv1, out t);
            Vector3 newP = Vector3.Lerp(cv0, cv1, t);
            // The point is pushed half a wall thickness sideways from the wall line, and its
            // original height is restored.
            newP = HomeTypeCore.Utility.MovePointAlongDir(newP, Vector3.Cross(cv0 - cv1, Vector3.up), Database.homeWallThick / 2);
            newP.y = h;
            string original = HomeTypeCore.Utility.GetToString(position, Database.floatPrecision);
            string newp = HomeTypeCore.Utility.GetToString(newP, Database.floatPrecision);
            value = param.Replace("position=" + original, "position=" + newp);
            this.param = this.param.Replace(param, value);
        }
        return value;
    }

    string[] Find(int p0Index, int p1Index) {
        // The pattern is used as a regular expression to find entries that adhere to this
        // polygon's inner wall between the two indices.
        string s = "adhere=HomeRoot_" + p.id + "@True_wall_inner_" + p0Index + "," + p1Index + "(?!\\d)";
        List<string> vs = new List<string>();
        for(var m = System.Text.RegularExpressions.Regex.Match(param, s);m.Success;m = m.NextMatch()) {
            // An entry spans from the last '(' before the match to the first ')' after it; the
            // substring drops the '(' and keeps the ')'.
            int index = param.LastIndexOf("(", m.Index);
            int end = param.IndexOf(")", m.Index);
            vs.Add(param.Substring(index + 1, end - index));
        }
        return vs.ToArray();
    }
}
