/// <summary>
/// Converts floor-plan outlines between Unity float vectors and Clipper integer points at 10000
/// units per unit, and runs Clipper boolean, offset and simplify operations on them. The relation
/// tests clip two outlines four ways and read the result counts as a code that names how they lie.
/// For one inside pattern they retry on copies reflected about a horizontal line, recording this in
/// the static mirror flag and mirrorY. GetCommonBoundary and Subtraction read that flag, so a
/// GetPolysRelation call has to come before a shared wall is extracted. Shared walls come from
/// matching the segment keys of two outlines, and balcony attachment reuses that path to find and
/// strip the wall shared with a neighbour room.
/// </summary>
public class PL_Polygon {
    /// <summary>
    /// Every conversion multiplies by this factor, so coordinates keep four decimal places; Clipper
    /// areas come back in squared integer units, which is why GetArea divides by scale * scale.
    /// </summary>
    static float scale = 10000;
    /// <summary>
    /// Horizontal axis the mirror helpers reflect about; GetPolysRelation overwrites it with the
    /// ceiling of the largest y of the pair it tests, and ReturnVerticalMirror multiplies it by
    /// scale so float and integer reflections use one axis.
    /// </summary>
    public static decimal mirrorY = 100m;
    /// <summary>
    /// Reset to false at the start of every GetPolysRelation call and set to true only when its
    /// reflected retry succeeds; GetCommonBoundary hands it to Subtraction, so its value always
    /// comes from the latest GetPolysRelation call, and GetPolysRelationUseArea never changes it.
    /// </summary>
    public static bool mirror = false;
    /// <summary>
    /// Convert.ToInt32 rounds each scaled value to the nearest integer with ties to even, so 2.5
    /// becomes 25000 and 0.00004 becomes 0; a scaled value outside the Int32 range, above about
    /// 214748.36 units, throws OverflowException. Z is scaled the same way as x and y.
    /// </summary>
    public static ClipperLib.IntPoint ConvertToIntPoint(UnityEngine.Vector3 v)
    {
        ClipperLib.IntPoint ip = new ClipperLib.IntPoint();
        ip.X = System.Convert.ToInt32(v.x * scale);
        ip.Y = System.Convert.ToInt32(v.y * scale);
        ip.Z = System.Convert.ToInt32(v.z * scale);
        return ip;
    }

    public static System.Collections.Generic.List<ClipperLib.IntPoint> ConvertToIntPointList(System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        System.Collections.Generic.List<ClipperLib.IntPoint> ips = new System.Collections.Generic.List<ClipperLib.IntPoint>();
        foreach (UnityEngine.Vector3 item in vs)
        {
            ips.Add(ConvertToIntPoint(item));
        }
        return ips;
    }

    /// <summary>
    /// Divides by scale, so 12345 comes back as 1.2345 to within float rounding; the round trip
    /// only loses what the rounding in ConvertToIntPoint dropped.
    /// </summary>
    public static UnityEngine.Vector3 ConvertToFloatPoint(ClipperLib.IntPoint ip)
    {
        UnityEngine.Vector3 vector = new UnityEngine.Vector3();
        vector.x = ip.X / scale;
        vector.y = ip.Y / scale;
        vector.z = ip.Z / scale;

        return vector;
    }

    public static System.Collections.Generic.List<UnityEngine.Vector3> ConvertToFloatPointList(System.Collections.Generic.List<ClipperLib.IntPoint> ips)
    {
        System.Collections.Generic.List<UnityEngine.Vector3> vs = new System.Collections.Generic.List<UnityEngine.Vector3>();
        foreach (ClipperLib.IntPoint item in ips)
        {
            vs.Add(ConvertToFloatPoint(item));
        }
        return vs;
    }

    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> ConvertToFloatPointLists(System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> ipss)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vss = new System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>();
        foreach (System.Collections.Generic.List<ClipperLib.IntPoint> ips in ipss)
        {
            vss.Add(ConvertToFloatPointList(ips));
        }
        return vss;
    }


    /// <summary>
    /// 如果subject是open，cliper必须是open
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> CommCliper(ClipperLib.PathSetting subject,ClipperLib.PathSetting cliper, ClipperLib.ClipType ct, bool preserve, bool useTree)
    {
        // Both path sets go into one fresh Clipper, and the two fill types come from their
        // PathSetting values. With useTree the result is collected in a PolyTree and flattened by
        // PolyTreeToPaths, which drops the outer and hole nesting and keeps open and closed
        // results in one list; Clipper needs the PolyTree form whenever an open path was added, so
        // an open subject requires useTree true.
        ClipperLib.PolyTree solutionTree = new ClipperLib.PolyTree();
        System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> solution = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
        ClipperLib.Clipper c = new ClipperLib.Clipper();
        // GetCommonBoundary and Subtraction pass true, so vertices lying along straight walls
        // survive into the outlines whose segments they later compare.
        c.PreserveCollinear = preserve;
        c.AddPaths(subject.paths, subject.polyType, subject.closed);
        c.AddPaths(cliper.paths, cliper.polyType, cliper.closed);
        if (useTree)
        {
            c.Execute(ct, solutionTree, subject.fillType, cliper.fillType);
            solution = ClipperLib.Clipper.PolyTreeToPaths(solutionTree);
        }
        else
        {
            c.Execute(ct, solution, subject.fillType, cliper.fillType);
        }
        if (solution != null)
        {
            return ConvertToFloatPointLists(solution);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// big is always the subject and small the clip, so slot 0 holds big minus small, slot 1 the
    /// intersection, slot 2 the union and slot 3 the xor. The same loaded Clipper is executed four
    /// times with its default fill types, each time into a fresh list. A hole comes back as a
    /// separate path, so a square strictly inside a larger square gives two difference paths, the
    /// outer ring and the hole.
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> GetClipPaths(System.Collections.Generic.List<UnityEngine.Vector3> small,System.Collections.Generic.List<UnityEngine.Vector3> big)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> solutions = new System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>>{null, null, null, null};

        ClipperLib.Clipper cliper = new ClipperLib.Clipper();
        cliper.AddPath(ConvertToIntPointList(big), ClipperLib.PolyType.ptSubject, true);
        cliper.AddPath(ConvertToIntPointList(small), ClipperLib.PolyType.ptClip, true);

        ClipperLib.ClipType[] rules = { ClipperLib.ClipType.ctDifference, ClipperLib.ClipType.ctIntersection, ClipperLib.ClipType.ctUnion, ClipperLib.ClipType.ctXor };
        for (int i = 0; i < rules.Length; i++)
        {
            solutions[i] = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
            cliper.Execute(rules[i], solutions[i]);
        }
        return solutions;
    }

    /// <summary>
    /// Same four operations in the same slot order, with an open line as subject and a closed
    /// outline as clip. Results pass through a PolyTree because open paths need one, StrictlySimple
    /// and PreserveCollinear are on, and unlike GetClipPaths the results are already converted back
    /// to float vectors.
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>> GetClipLinePaths(System.Collections.Generic.List<UnityEngine.Vector3> small, System.Collections.Generic.List<UnityEngine.Vector3> line)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>> solutions = new System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>> { null, null, null, null };
        ClipperLib.Clipper cliper = new ClipperLib.Clipper();
        cliper.PreserveCollinear = true;
        cliper.StrictlySimple = true;
        cliper.AddPath(ConvertToIntPointList(line), ClipperLib.PolyType.ptSubject, false);
        cliper.AddPath(ConvertToIntPointList(small), ClipperLib.PolyType.ptClip, true);
        ClipperLib.ClipType[] rules = { ClipperLib.ClipType.ctDifference, ClipperLib.ClipType.ctIntersection, ClipperLib.ClipType.ctUnion, ClipperLib.ClipType.ctXor };
        for (int i = 0; i < rules.Length; i++)
        {
            ClipperLib.PolyTree solution = new ClipperLib.PolyTree();
            cliper.Execute(rules[i], solution);
            solutions[i] = ConvertToFloatPointLists(ClipperLib.Clipper.PolyTreeToPaths(solution));
        }
        return solutions;
    }

    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> GetSubDividesLines(System.Collections.Generic.List<UnityEngine.Vector3> outside,System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> subdivides)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> refinedVs = new System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>();

        foreach(System.Collections.Generic.List<UnityEngine.Vector3> vs in subdivides)
        {
            ClipperLib.PathSetting subject = ClipperLib.PathSetting.SetSubject(ConvertToIntPointList(vs), false);
            ClipperLib.PathSetting cliper = ClipperLib.PathSetting.SetCliper(ConvertToIntPointList(outside), true);
            System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vss = CommCliper(subject, cliper, ClipperLib.ClipType.ctIntersection, true, true);

        }
        return null;
    }

    public static PolyPositionState GetPolysRelationUseArea(System.Collections.Generic.List<UnityEngine.Vector3> small,System.Collections.Generic.List<UnityEngine.Vector3> big,out System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> solutions)
    {
            // Absolute areas in squared integer units; only their order is used, to make the
            // larger outline the subject so that either argument order fills the same slots.
            double areaSmall = System.Math.Abs(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(small)));
            double areaBig = System.Math.Abs(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(big)));
            if (areaSmall > areaBig)
            {
                solutions = PL_Polygon.GetClipPaths(big, small);
            }
            else
            {
                solutions = PL_Polygon.GetClipPaths(small, big);
            }
            // Counts are read by slot: interSectionCount gets the difference count, unionCount the
            // intersection count, differenceCount the union count, and interSectionArea is the
            // absolute area of the first union path.
            int interSectionCount = solutions[0].Count;
            int unionCount = solutions[1].Count;
            int differenceCount = solutions[2].Count;
            int xorCount = solutions[3].Count;
            double interSectionArea = System.Math.Abs(ClipperLib.Clipper.Area(solutions[2][0]));

            PolyPositionState state = PolyPositionState.Empty;

            // Slot 2, the union, in two pieces means the outlines share neither area nor an edge.
            if (differenceCount == 2)
            {
                state = PolyPositionState.OutsideSeparate;
            }
            else if (unionCount == 0)
            {
                // The count tested is slot 1, the intersection; no shared area with a one-piece
                // union means the outlines touch from outside.
                state = PolyPositionState.OutsideAdjoin;
            }
            else if (interSectionArea > areaSmall && interSectionArea > areaBig)
            {
                // Reached with a non-empty intersection; a first union path larger than both
                // inputs means neither contains the other. Example: two 2 by 2 squares offset by 1
                // in x give a union area of 6 against 4 and 4.
                state = PolyPositionState.Overlapping;
            }
            else if (interSectionCount == 2)
            {
                // The count tested is slot 0, the difference. Example: a small square strictly
                // inside a big one reaches here with an outer ring plus a hole and is reported as
                // InsideSeparate.
                state = PolyPositionState.InsideSeparate;
            }
            else
            {
                // Everything else lands here, for example a small outline inside the big one and
                // touching its boundary, whose difference is one path and whose union equals the
                // big area.
                state = PolyPositionState.InsideAdjoin;
            }
           
            return state;
    }


    public static PolyPositionState GetPolysRelation(System.Collections.Generic.List<UnityEngine.Vector3> small, System.Collections.Generic.List<UnityEngine.Vector3> big, out System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> solutions)
    {
        // Cleared first so a stale true from an earlier pair never reaches GetCommonBoundary.
        mirror = false;
        System.Collections.Generic.List<string> resultOrient = new System.Collections.Generic.List<string>();
        double areaSmall = System.Math.Abs(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(small)));
        double areaBig = System.Math.Abs(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(big)));
        if (areaSmall > areaBig)
        {
            solutions = PL_Polygon.GetClipPaths(big, small);
        }
        else
        {
            solutions = PL_Polygon.GetClipPaths(small, big);
        }
        // Counts are joined without separators in slot order difference, intersection, union, xor;
        // a small square strictly inside a big one gives 2, 1, 1, 2 and so "2112". A count of 10
        // or more makes a longer string that matches no case, which leaves Empty like any unlisted
        // pattern.
        foreach (System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> result in solutions)
        {
            resultOrient.Add(result.Count.ToString());
        }
        string concatResult = string.Join(string.Empty, resultOrient.ToArray());
        PolyPositionState state = PolyPositionState.Empty;

        switch (concatResult)
        {
            // No intersection and two union pieces: the outlines are apart.
            case "1022":
                state = PolyPositionState.OutsideSeparate;
                break;
            // No intersection but one union piece: the outlines touch along an edge from outside.
            case "1011":
                state = PolyPositionState.OutsideAdjoin;
                break;
            // Strictly inside, with a hole in the difference. The pair is reflected about y equal
            // to the ceiling of the largest y of both outlines and classified again; only a
            // reflected result of "1111" is accepted, and then mirror is set and the solutions are
            // reflected back. Any other retry result leaves the state Empty.
            case "2112":
                // Starts at minus infinity in every component so Vector3.Max keeps the
                // component-wise largest coordinates; only y is used.
                UnityEngine.Vector3 maxPoint = -UnityEngine.Vector3.one * float.PositiveInfinity;
                foreach (UnityEngine.Vector3 v in small)
                {
                    maxPoint = UnityEngine.Vector3.Max(maxPoint, v);
                }
                foreach (UnityEngine.Vector3 v in big)
                {
                    maxPoint = UnityEngine.Vector3.Max(maxPoint, v);
                }
                // Example: a largest y of 7.3 gives mirrorY 8, so a point at y = 2 maps to y = 14.
                mirrorY = System.Convert.ToDecimal(UnityEngine.Mathf.CeilToInt(maxPoint.y));

                System.Collections.Generic.List<UnityEngine.Vector3> temp1 = VerticalMirror(small);
                System.Collections.Generic.List<UnityEngine.Vector3> temp2 = VerticalMirror(big);

                resultOrient = new System.Collections.Generic.List<string>();
                areaSmall = System.Math.Abs(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(temp1)));
                areaBig = System.Math.Abs(ClipperLib.Clipper.Area(PL_Polygon.ConvertToIntPointList(temp2)));
                if (areaSmall > areaBig)
                {
                    solutions = PL_Polygon.GetClipPaths(temp2, temp1);
                }
                else
                {
                    solutions = PL_Polygon.GetClipPaths(temp1, temp2);
                }
                foreach (System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> result in solutions)
                {
                    resultOrient.Add(result.Count.ToString());
                }
                concatResult = string.Join(string.Empty, resultOrient.ToArray());
                if (concatResult == "1111")
                {
                    mirror = true;

                    // The solutions were computed on reflected copies; reflecting the integer
                    // paths about the same axis restores the caller's frame, since reflecting
                    // twice is the identity.
                    solutions = ReturnVerticalMirror(solutions);
                    state = PolyPositionState.InsideAdjoin;
                }
                break;
            // One piece in every operation: the smaller outline lies inside the larger one and
            // touches its boundary.
            case "1111":
                state = PolyPositionState.InsideAdjoin;
                break;
            // Overlap leaves two xor pieces, one from each outline.
            case "1112":
                state = PolyPositionState.Overlapping;
                break;
            default:
                break;
        }

        return state;

    }

    /// <summary>
    /// Returns new vectors with y replaced by 2 * mirrorY - y, computed in decimal, with x and z
    /// untouched; the input list is not changed. Reflection reverses the winding of an outline.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector3> VerticalMirror(System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        System.Collections.Generic.List<UnityEngine.Vector3> nvs = new System.Collections.Generic.List<UnityEngine.Vector3>();
        decimal mirror = mirrorY;
        for (int i = 0; i < vs.Count; i++)
        {
            UnityEngine.Vector3 temp = vs[i];
            decimal doubleY = System.Convert.ToDecimal(temp.y);
            temp.y = System.Convert.ToSingle(2m * mirror - doubleY);
            nvs.Add(temp);
        }
        return nvs;
    }

    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> VerticalMirror(System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vss)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> nvs = new System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>();

        foreach(System.Collections.Generic.List<UnityEngine.Vector3> vs in vss)
        {
            nvs.Add(VerticalMirror(vs));
        }
        return nvs;
    }



    /// <summary>
    /// Integer version of the same reflection with the axis scaled first: mirrorY 8 gives 80000, so
    /// Y 20000 becomes 140000 and back again.
    /// </summary>
    static System.Collections.Generic.List<ClipperLib.IntPoint> ReturnVerticalMirror(System.Collections.Generic.List<ClipperLib.IntPoint> p)
    {
        System.Collections.Generic.List<ClipperLib.IntPoint> nvs = new System.Collections.Generic.List<ClipperLib.IntPoint>();
        long mirror = (long)(PL_Polygon.mirrorY * System.Convert.ToDecimal(scale));
        for (int i = 0; i < p.Count; i++)
        {
            ClipperLib.IntPoint temp = p[i];
            temp.Y = 2 * mirror - temp.Y;
            nvs.Add(temp);
        }
        return nvs;
    }

    static System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> ReturnVerticalMirror(System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> ps)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> nvs = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
        foreach(System.Collections.Generic.List<ClipperLib.IntPoint> p in ps)
        {
            nvs.Add(ReturnVerticalMirror(p));
        }
        return nvs;
    }

    static System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> ReturnVerticalMirror(System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> pss)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> nvs = new System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>>();
        foreach(System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> ps in pss)
        {
            nvs.Add(ReturnVerticalMirror(ps));
        }
        return nvs;
    }

    /// <summary>
    /// Clips one closed subject by one closed clip, keeping collinear vertices and asking for
    /// strictly simple output. With mirror set both inputs are reflected about mirrorY before
    /// clipping and the result is reflected back, so the returned vectors are always in the
    /// caller's frame, while the clipping runs in the frame GetPolysRelation accepted.
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> CommCliperSingle(System.Collections.Generic.List<ClipperLib.IntPoint> project, System.Collections.Generic.List<ClipperLib.IntPoint> cliper, ClipperLib.ClipType ct, bool mirror)
    {
        
            if (mirror)
            {
                project = ReturnVerticalMirror(project);
                cliper = ReturnVerticalMirror(cliper);
            }
            ClipperLib.PolyTree solutionTree = new ClipperLib.PolyTree();
            System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> solution = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
           
            ClipperLib.Clipper c = new ClipperLib.Clipper();
            c.PreserveCollinear = true;
            c.StrictlySimple = true;
            c.AddPath(project, ClipperLib.PolyType.ptSubject, true);
            c.AddPath(cliper, ClipperLib.PolyType.ptClip, true);
            c.Execute(ct, solution);
            if (solution != null)
            {
                if (mirror)
                {
                    solution = ReturnVerticalMirror(solution);
                }
                return ConvertToFloatPointLists(solution);
            }
            else
            {
                return null;
            }
        
    }

    /// <summary>
    /// Converts both outlines at scale and forwards to the integer overload.
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> CommCliperSingle(System.Collections.Generic.List<UnityEngine.Vector3> project, System.Collections.Generic.List<UnityEngine.Vector3> cliper, ClipperLib.ClipType ct,bool mirror)
    {
        System.Collections.Generic.List<ClipperLib.IntPoint> nsubject = ConvertToIntPointList(project);
        System.Collections.Generic.List<ClipperLib.IntPoint> ncliper = ConvertToIntPointList(cliper);


        return CommCliperSingle(nsubject, ncliper, ct, mirror);
    }

    /// <summary>
    /// vs2 is always the subject and vs1 the clip, with no size swap, so the result depends on
    /// argument order: "0111" means vs2 minus vs1 is empty, vs2 lies inside vs1 touching it, and is
    /// reported as ReverseInsideAdjoin. "2112" maps directly to InsideSeparate with no reflected
    /// retry, and the code string is logged at error level each call.
    /// </summary>
    public static PolyPositionState IsPolyAdjoinPoly(System.Collections.Generic.List<UnityEngine.Vector3> vs1, System.Collections.Generic.List<UnityEngine.Vector3> vs2)
    {

        System.Collections.Generic.List<string> resultOrient = new System.Collections.Generic.List<string>();

        System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> solutions = GetClipPaths(vs1, vs2);
        foreach (System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> result in solutions)
        {
            resultOrient.Add(result.Count.ToString());
        }
        string concatResult = string.Join(string.Empty, resultOrient.ToArray());
        UnityEngine.Debug.LogError(concatResult);
        PolyPositionState state = PolyPositionState.Empty;

        switch (concatResult)
        {
            
            case "1022":
                state = PolyPositionState.OutsideSeparate;
                break;
            case "1011":
                state = PolyPositionState.OutsideAdjoin;
                break;
            case "2112":
                state = PolyPositionState.InsideSeparate;
                break;
            case "1111":
                state = PolyPositionState.InsideAdjoin;
                break;
            case "1112":
                state = PolyPositionState.Overlapping;
                break;
            case "0111":
                state = PolyPositionState.ReverseInsideAdjoin;
                break;
            default:
                break;

        }
        return state;

    }

    /// <summary>
    /// 求两个poly的公共边界(顺时针)
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector3> GetCommonBoundary(System.Collections.Generic.List<UnityEngine.Vector3> vs1, System.Collections.Generic.List<UnityEngine.Vector3> vs2, PolyPositionState state)
    {
        // Only the three touching states can share a wall; any other state returns null before any
        // clipping, so the state passed in has to describe this same pair.
        if (state != PolyPositionState.InsideAdjoin && state != PolyPositionState.OutsideAdjoin && state != PolyPositionState.ReverseInsideAdjoin)
        {
            return null;
        }
        ClipperLib.PathSetting subject = ClipperLib.PathSetting.SetSubject(ConvertToIntPointList(vs1),true);
        ClipperLib.PathSetting cliper = ClipperLib.PathSetting.SetCliper(ConvertToIntPointList(vs2),true);
        // The union of the two closed outlines must come out as one outline; two pieces are
        // printed and, like zero or more pieces, lead to null.
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> commonBoundary = CommCliper(subject, cliper, ClipperLib.ClipType.ctUnion, true, false);
        if (commonBoundary.Count==2)
        {

            Utility.PrintVector(commonBoundary[0]);
            Utility.PrintVector(commonBoundary[1]);
        }
        if (commonBoundary.Count != 1)
        {
            return null;
        }
        
        // Subtracting each room from the union leaves the part belonging only to the other room.
        // Both calls use the static mirror flag, so they clip in the frame the latest
        // GetPolysRelation chose.
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> subtraction1 = Subtraction(commonBoundary[0],vs1, mirror);
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> subtraction2 = Subtraction(commonBoundary[0],vs2, mirror);
        System.Collections.Generic.List<UnityEngine.Vector3> boundary = new System.Collections.Generic.List<UnityEngine.Vector3>();
        if (state == PolyPositionState.OutsideAdjoin)
        {
            // For rooms touching from outside, each remainder must be a single piece or the result
            // is null.
            if (subtraction1.Count != 1 || subtraction2.Count != 1)
            {
                return null;
            }
            

            // Replenish inserts into each remainder the vertices of the room it came from that lie
            // inside its edges, so both sides of the shared wall are split at the same points
            // before their segments are keyed.
            subtraction1[0] = Replenish(vs2, subtraction1[0]);
            subtraction2[0] = Replenish(vs1, subtraction2[0]);

            // The second remainder is reversed in place before keying, so it is walked in the
            // opposite direction to the first when CalculateBoundary matches keys.
            subtraction2[0].Reverse();
            System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md51 = Utility.LineToMd5(subtraction1[0]);
            System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md52 = Utility.LineToMd5(subtraction2[0]);

            boundary = CalculateBoundary(md51, md52);

        }
        else 
        {
            System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md51 = null;
            System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md52 = null;
            // Inside case: the covering room equals the union, so its remainder is empty and the
            // other remainder is the ring between them. The covering room's outline gets the
            // ring's vertices inserted and is reversed if its orientation matches the ring's, then
            // its segments are matched against the ring's. Replenish and Reverse change the
            // caller's vs1 list itself.
            if (subtraction1.Count == 1 && subtraction2.Count == 0)
            {
                md51 = Utility.LineToMd5(subtraction1[0]);
                vs1 = Replenish(vs2, vs1);
                if (!(GetPolyOrientation(subtraction1[0]) ^ GetPolyOrientation(vs1)))
                {
                    vs1.Reverse();
                }

                md52 = Utility.LineToMd5(vs1);
            }
            else if (subtraction1.Count == 0 && subtraction2.Count == 1)
            {
                md51 = Utility.LineToMd5(subtraction2[0]);
                vs2 = Replenish(vs1, vs2);
                if (!(GetPolyOrientation(subtraction2[0]) ^ GetPolyOrientation(vs2)))
                {
                    vs2.Reverse();
                }


                md52 = Utility.LineToMd5(vs2);
            }
            // Any other pair of remainder counts leaves a dictionary null and ends in null.
            if (md51 == null || md52 == null)
            {
                return null;
            }


            boundary = CalculateBoundary(md51, md52);
        }
        if (boundary == null || boundary.Count == 0)
        {
            return null;
        }
        else
        {
            return boundary;
        }
    }

    /// <summary>
    /// 求两条线的删除线段(delete线段必然在md51中)
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector3> RemoveBoundary(System.Collections.Generic.List<UnityEngine.Vector3> vs,System.Collections.Generic.List<UnityEngine.Vector3> del)
    {
        // Keys every segment of vs and of del, marks each segment of vs 1 when del has the same
        // key and 0 otherwise, and returns the run of unmatched segments as points: the start of
        // each unmatched segment, then the end of the last one. The dictionary's enumeration order
        // is taken as the order of segments around vs, and the unmatched segments are expected to
        // form one run, possibly wrapping past the end.
        System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md51 = Utility.LineToMd5(vs);
        System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md52 = Utility.LineToMd5(del);
        System.Collections.Generic.List<UnityEngine.Vector3> finalVs = new System.Collections.Generic.List<UnityEngine.Vector3>();
        bool remove = false;
        System.Collections.Generic.List<UnityEngine.Vector3[]> vss = new System.Collections.Generic.List<UnityEngine.Vector3[]>();
        System.Collections.Generic.List<int> states = new System.Collections.Generic.List<int>();
        foreach (System.Collections.Generic.KeyValuePair<string, UnityEngine.Vector3[]> item in md51)
        {
            vss.Add(item.Value);
            if (md52.ContainsKey(item.Key))
            {
                states.Add(1);
            }
            else
            {
                remove = true;
                states.Add(0);
            }
        }
        // With every segment of vs also in del nothing would remain, so the result is null.
        if (!remove)//必然会有一个边不匹配
        {
            return null;
        }

        HomeTypeCore.LoopData loopData = new HomeTypeCore.LoopData(vss.Count);
        loopData.isLoop = true;
        // Example: states 0,1,1,0 give last0 = 2 and first0 = 1, so the start of segment 3, the
        // start of segment 0, and the end of segment 0, the one before first0.
        if (states[0] == 0 && states[states.Count - 1] == 0)//说明开头结尾处为不匹配线段
        {
            int first0 = states.IndexOf(1);
            int last0 = states.LastIndexOf(1);
            for (int i = last0 + 1; i < vss.Count; i++)
            {
                finalVs.Add(vss[i][0]);
            }
            for (int i = 0; i < first0; i++)
            {
                finalVs.Add(vss[i][0]);
            }


            finalVs.Add(vss[loopData.PreNode(first0)][1]);//和当前线的相交的边，正序
        }
        else
        {
            // Example: states 1,0,0,1 give first1 = 1 and last1 = 2, so the starts of segments 1
            // and 2 and the end of segment 2, three points.
            int first1 = states.IndexOf(0);
            int last1 = states.LastIndexOf(0);
            for (int i = first1; i < last1 + 1; i++)
            {
                finalVs.Add(vss[i][0]);
            }

            finalVs.Add(vss[last1][1]);

        }
        if (finalVs.Count == 0)
        {
            return null;
        }
        return finalVs;

    }

    static System.Collections.Generic.List<UnityEngine.Vector3> CalculateBoundary(System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md51, System.Collections.Generic.Dictionary<string, UnityEngine.Vector3[]> md52)
    {
        System.Collections.Generic.List<UnityEngine.Vector3> finalVs = new System.Collections.Generic.List<UnityEngine.Vector3>();
        bool have = false;
        System.Collections.Generic.List<UnityEngine.Vector3[]> vss = new System.Collections.Generic.List<UnityEngine.Vector3[]>();
        System.Collections.Generic.List<int> states = new System.Collections.Generic.List<int>();
        foreach (System.Collections.Generic.KeyValuePair<string, UnityEngine.Vector3[]> item in md51)
        {
            vss.Add(item.Value);
            if (md52.ContainsKey(item.Key))
            {
                states.Add(1);
                have = true;
            }
            else
            {
                states.Add(0);
            }
        }
        if (!have)
        {
            return null;

        }
        HomeTypeCore.LoopData loopData = new HomeTypeCore.LoopData(vss.Count);
        loopData.isLoop = true;

        // Example: states 1,0,0,1 wrap round the seam and give the start of segment 3, the start
        // of segment 0, and the end of segment 0.
        if (states[0] == 1 && states[states.Count - 1] == 1)//说明开头结尾处为公共线段
        {
            int first0 = states.IndexOf(0);
            int last0 = states.LastIndexOf(0);
            for (int i = last0 + 1; i < vss.Count; i++)
            {
                finalVs.Add(vss[i][0]);
            }
            for (int i = 0; i < first0; i++)
            {
                finalVs.Add(vss[i][0]);
            }

            finalVs.Add(vss[loopData.PreNode(first0)][1]);



        }
        else
        {
            // Example: states 0,1,1,0 give the starts of segments 1 and 2 and the end of segment
            // 2.
            int first1 = states.IndexOf(1);
            int last1 = states.LastIndexOf(1);
            for (int i = first1; i < last1 + 1; i++)
            {
                finalVs.Add(vss[i][0]);
            }

            finalVs.Add(vss[last1][1]);

        }
        if (finalVs.Count == 0)
        {
            return null;
        }
        return finalVs;
    }

    /// <summary>
    /// Returns vs1 minus vs2 as closed outlines. The inputs are copied first, so reflection never
    /// touches the caller's lists; with mirror set the copies are reflected about mirrorY, clipped,
    /// and the results reflected back.
    /// </summary>
    static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> Subtraction(System.Collections.Generic.List<UnityEngine.Vector3> vs1, System.Collections.Generic.List<UnityEngine.Vector3> vs2, bool mirror)
    {
        System.Collections.Generic.List<UnityEngine.Vector3> subject = Utility.CopyVectorList(vs1);
        System.Collections.Generic.List<UnityEngine.Vector3> cliper = Utility.CopyVectorList(vs2);
        if (mirror)
        {
            subject = VerticalMirror(subject);
            cliper = VerticalMirror(cliper);
        }

        ClipperLib.PathSetting nsubject = ClipperLib.PathSetting.SetSubject(ConvertToIntPointList(subject),true);
        ClipperLib.PathSetting ncliper = ClipperLib.PathSetting.SetCliper(ConvertToIntPointList(cliper), true);
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> rv = CommCliper(nsubject, ncliper, ClipperLib.ClipType.ctDifference, true, false);
        if (mirror)
        {
            rv = VerticalMirror(rv);
        }
        return rv;
    }

    /// <summary>
    /// For each point of oldv that is not already a vertex of newv by exact Vector3 equality,
    /// GetPointPosition looks for an edge of newv the point lies within and inserts it there;
    /// points on no edge are skipped. newv is changed and returned, so later points are tested
    /// against the grown outline and the caller sees the inserts.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector3> Replenish(System.Collections.Generic.List<UnityEngine.Vector3> oldv, System.Collections.Generic.List<UnityEngine.Vector3> newv)
    {
        foreach(UnityEngine.Vector3 v in oldv)
        {
            if (newv.IndexOf(v) == -1)//newv中必然没有oldv中的点
            {
                int position = GetPointPosition(v, newv);
                if (position != -1)
                {
                    newv.Insert(position, v);
                }
            }
        }
        return newv;
    }

    /// <summary>
    /// Walks every edge of vs, including the closing one through LoopData, and for the first edge
    /// where t lies strictly between 0 and 1 and the foot point is within 0.01 of v, returns the
    /// index of that edge's end vertex; -1 when none. Example: a hit on the edge from index 3 to 4
    /// returns 4, so Insert places v between them.
    /// </summary>
    static int GetPointPosition(UnityEngine.Vector3 v, System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        HomeTypeCore.LoopData loopData = new HomeTypeCore.LoopData(vs.Count);
        loopData.isLoop = true;
        int position = -1;
        for (int i = 0; i < vs.Count; i++)
        {
            float t;
            UnityEngine.Vector3 footpoint = HomeTypeCore.GeometryLib.GetFootpoint(v, vs[i], vs[loopData.NextNode(i)], out t);
            if (t > 0 && t < 1 && UnityEngine.Vector3.Distance(footpoint, v) < 0.01f)
            {

                position = loopData.NextNode(i);
                break;
            }
        }
        return position;
    }

    /// <summary>
    /// Closes an open polyline by extending its first segment backwards past vs[0] and its last
    /// segment onward past the final point, each by 100 along its own direction, and intersecting
    /// the two extensions. Only a GetIntersection result of 1 counts: the crossing point is
    /// appended to a copy of vs and true is returned. vs needs at least two points.
    /// </summary>
    public static bool LineIntersect(System.Collections.Generic.List<UnityEngine.Vector3> vs, out System.Collections.Generic.List<UnityEngine.Vector3> final)
    {
        final = null;
        int count = vs.Count;
        UnityEngine.Vector3 target = UnityEngine.Vector3.zero;
        int result = HomeTypeCore.GeometryLib.GetIntersection(vs[0], HomeTypeCore.Utility.MovePointAlongDir(vs[0], vs[0] - vs[1], 100f), vs[count - 1], HomeTypeCore.Utility.MovePointAlongDir(vs[count - 1], vs[count - 1] - vs[count - 2], 100f), ref target);
        if (result == 1)
        {
            final = Utility.CopyVectorList(vs);
            final.Add(target);
            return true;

        }
        return false;


    }

    /// <summary>
    /// Closes the polyline with a corner of the box spanned by its first and last points. If either
    /// end equals the lower-left corner exactly, with z 0, the candidates are upper-left and
    /// lower-right, otherwise lower-left and upper-right. Each candidate is appended unless
    /// present, the copy with the larger absolute area wins, vs1 on a tie, and true is always
    /// returned. Example: [(0,0),(0,3),(4,3)] already holds (0,3) (area 6), while adding (4,0)
    /// gives area 12, so that copy is returned.
    /// </summary>
    public static bool LineRectIntersect(System.Collections.Generic.List<UnityEngine.Vector3> vs, out System.Collections.Generic.List<UnityEngine.Vector3> final)
    {
        final = null;
        UnityEngine.Vector3 start = vs[0];
        UnityEngine.Vector3 end = vs[vs.Count - 1];
        float minX = UnityEngine.Mathf.Min(start.x, end.x);
        float maxX = UnityEngine.Mathf.Max(start.x, end.x);
        float minY = UnityEngine.Mathf.Min(start.y, end.y);
        float maxY = UnityEngine.Mathf.Max(start.y, end.y);
        UnityEngine.Vector3 dest1;
        UnityEngine.Vector3 dest2;
        if (start.Equals(new UnityEngine.Vector3(minX, minY)) || end.Equals(new UnityEngine.Vector3(minX, minY)))
        {
            dest1 = new UnityEngine.Vector3(minX, maxY);
            dest2 = new UnityEngine.Vector3(maxX, minY);
        }
        else
        {
            dest1 = new UnityEngine.Vector3(minX, minY );
            dest2 = new UnityEngine.Vector3(maxX, maxY);
        }


        System.Collections.Generic.List<UnityEngine.Vector3> vs1 = Utility.CopyVectorList(vs);
        if (!vs1.Contains(dest1))
        {
            vs1.Add(dest1);
        }
        System.Collections.Generic.List<UnityEngine.Vector3> vs2 = Utility.CopyVectorList(vs);
        if (!vs2.Contains(dest2))
        {
            vs2.Add(dest2);
        }

        double area1 = System.Math.Abs(ClipperLib.Clipper.Area(ConvertToIntPointList(vs1)));
        double area2 = System.Math.Abs(ClipperLib.Clipper.Area(ConvertToIntPointList(vs2)));
        if (area1 < area2)
        {
            final = vs2;
        }
        else
        {
            final = vs1;
        }

        return true;
    }
    /// <summary>
    /// 添加阳台，前提vs的点已按照左上右下的顺序确定
    /// 但该时vs仅起了指导作用，该点可能不存在（因为可能会被删除）
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector3> AddBalconyPoints(int curid, System.Collections.Generic.List<UnityEngine.Vector3> vs, System.Collections.Generic.List<Polygon> polys, out System.Collections.Generic.List<UnityEngine.Vector3> balconyVS, out Polygon bindingPoly)
    {

        // Closes the balcony line, by extension crossing or else by a box corner, then binds it to
        // the first other closed polygon it touches from outside or overlaps. The balcony outline
        // minus that room must be one piece; its wall shared with the room is found as an
        // outside-adjoin boundary, the piece goes to balconyVS, and the piece's outline minus that
        // wall is returned. Each failure returns null, possibly with bindingPoly already set.
        bindingPoly = null;
        balconyVS = null;
        System.Collections.Generic.List<UnityEngine.Vector3> nvs;
        // LineRectIntersect always produces an outline, so nvs is set whichever way this goes.
        if (!LineIntersect(vs, out nvs))
        {
            UnityEngine.Debug.LogError("没有相交");
            LineRectIntersect(vs, out nvs);
        }

        System.Collections.Generic.List<UnityEngine.Vector3> temp = null;
        foreach (Polygon p in polys)
        {
            if (p.id != curid && p.isLoop)//阳台和自身之外的图形判断
            {
                if (p.IsError && p.subvs == null)//临时添加的阳台
                {
                    continue;
                }

                System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>> solutions;

                // The area-based test orders the pair by size, so passing nvs first does not make
                // it the clip.
                PolyPositionState pos = GetPolysRelationUseArea(nvs, p.vs, out solutions);
                if (pos == PolyPositionState.OutsideAdjoin || pos == PolyPositionState.Overlapping) //附加边界允许的范围
                {
                    bindingPoly = p;
                    temp = p.vs;
                    break;
                }
            }
        }
        if (temp == null)
        {
            return null;
        }

        ClipperLib.PathSetting subject = ClipperLib.PathSetting.SetSubject(ConvertToIntPointList(nvs), true);
        ClipperLib.PathSetting cliper = ClipperLib.PathSetting.SetCliper(ConvertToIntPointList(temp), true);
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> ss = CommCliper(subject, cliper, ClipperLib.ClipType.ctDifference, true, false);
        if (ss.Count == 1)
        {
            // GetCommonBoundary clips with the static mirror flag left by the last
            // GetPolysRelation call, since the area-based test above does not change it.
            System.Collections.Generic.List<UnityEngine.Vector3> edge = GetCommonBoundary(temp, ss[0], PolyPositionState.OutsideAdjoin);
            if (edge != null)
            {
                System.Collections.Generic.List<UnityEngine.Vector3> needSubDivide = RemoveBoundary(ss[0], edge);
                balconyVS = ss[0];
                return needSubDivide;
            }

        }

        return null;
    }

    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> SplitSelfInterPoly(System.Collections.Generic.List<UnityEngine.Vector3> vs, bool isLoop)
    {
        // Closed outlines first go through SplitPointInLine. SimplifyPolygon with even-odd filling
        // then treats the path as closed and returns simple polygons, so a figure-eight outline
        // yields two polygons, and an outline with no area left yields an empty list.
        System.Collections.Generic.List<UnityEngine.Vector3> t = Utility.CopyVectorList(vs);
        if (isLoop)
        {
            t = SplitPointInLine(vs, isLoop);

        }
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vss = new System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>>();
        System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> solutions = ClipperLib.Clipper.SimplifyPolygon(ConvertToIntPointList(t),ClipperLib.PolyFillType.pftEvenOdd);
        foreach (System.Collections.Generic.List<ClipperLib.IntPoint> ips in solutions)
        {
            vss.Add(ConvertToFloatPointList(ips));
        }

        return vss;
    }
    /// <summary>
    /// 在自交的情况下，对线段拆分
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.Vector3> SplitPointInLine(System.Collections.Generic.List<UnityEngine.Vector3> vs, bool isLoop)
    {
        // For every vertex v and every edge of vs, v is inserted into the copy at the edge's end
        // index when its foot point lies between 0.2 and 0.9 along the edge and within 0.2 of it;
        // v's own two edges put it at 0 or 1 and never match. The -1 check skips edges LoopData
        // reports as having no next vertex.
        System.Collections.Generic.List<UnityEngine.Vector3> rvs = Utility.CopyVectorList(vs);
        HomeTypeCore.LoopData loopData = new HomeTypeCore.LoopData(vs.Count);
        loopData.isLoop = isLoop;
        int[] added = new int[vs.Count];
        foreach (UnityEngine.Vector3 v in vs)
        {
            for (int i = 0; i < vs.Count; i++)
            {
                int next = loopData.NextNode(i);
                if (next != -1)
                {
                    float t;
                    UnityEngine.Vector3 footpoint = HomeTypeCore.GeometryLib.GetFootpoint(v, vs[i], vs[next], out t);
                    if (t > 0.2f && t < 0.9f && UnityEngine.Vector3.Distance(footpoint, v) < 0.2f)//有一个点在线上，该点到垂足的距离在一定范围，且是线段上的点，
                    {
                        rvs.Insert(CurrentIndex(added, next), v);
                        added[next]++;
                        // On a horizontal edge the copy's start vertex of that edge is raised by
                        // 0.001, which is 10 integer units after scaling, so the edge is no longer
                        // exactly horizontal.
                        if (vs[i].y == vs[next].y)
                        {
                            UnityEngine.Vector3 np = vs[i];
                            np.y = np.y + 0.001f;
                            rvs[CurrentIndex(added, i)] = np;
                        }

                    }
                }
            }

        }
        return rvs;
    }

    private static int CurrentIndex(int[] added, int original)
    {
        int index = original;
        for (int k = 0; k <= original; k++)
        {
            index += added[k];
        }
        return index;
    }

    /// <summary>
    /// 返回新增的Polygon的id,方便上层自定义的polygon添加
    /// </summary>
    public static System.Collections.Generic.List<int> SplitExecute(Polygon p, System.Collections.Generic.List<Polygon> ps,out bool merge)
    {
        // With no piece left, p becomes an open path and is rebuilt; with one piece, merge takes
        // PointEnd's result and p.vs is left as it was; with several, p keeps the first piece and
        // each other piece becomes a copy of p added to ps, whose initPolygon holds a data copy of
        // itself. Only the several-piece case returns ids, those of the added copies; the others
        // return null.
        System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vss = SplitSelfInterPoly(p.vs, p.isLoop);
        merge = false;//如果是有交点则不判定,只有线本身在vs1中,导致没有交点时，线是否连接    
        if (vss.Count == 0)
        {
            p.isLoop = false;
            p.ReBuild(null, HomeTypeCore.ElementType.Plus, false, null);

                
        }
        else if (vss.Count == 1)
        {
            merge = p.PointEnd();
                
        }
        else
        {
            System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
            
            p.vs = vss[0];
            p.PointEnd();
            for (int i = 1; i < vss.Count; i++)
            {


                Polygon temp = Polygon.Copy(p,false,false);
                temp.vs = vss[i];
                temp.PointEnd();
                temp.initPolygon = new Polygon();//将vs重新一分为二的所形成的子图形id
                Polygon.CopyData(temp, temp.initPolygon);
                ps.Add(temp);
                ids.Add(temp.id);
            }
            
            return ids;

        }
        return null;


    }

    public static bool GetPolyOrientation(System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        // Clipper's orientation test on the scaled points: true when the signed area is zero or
        // positive, so the answer flips when the list is reversed or reflected.
        return ClipperLib.Clipper.Orientation(ConvertToIntPointList(vs));
    }

    /// <summary>
    /// 寄出线条的外轮廓
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> GetOutlineFromLine(System.Collections.Generic.List<UnityEngine.Vector3> vs,float offset)
    {
        // Offsets the open line on both sides with square corners and butt ends; offset is scaled
        // like the points, so 0.12 becomes 1200 units and the result is a band 0.24 wide around
        // the line. Returns null when no outline comes out.
        System.Collections.Generic.List<ClipperLib.IntPoint> path = ConvertToIntPointList(vs);
        System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> out_path = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
        
        ClipperLib.JoinType jt = ClipperLib.JoinType.jtSquare;
        ClipperLib.EndType et = ClipperLib.EndType.etOpenButt;
        ClipperLib.ClipperOffset co = new ClipperLib.ClipperOffset();
        co.MiterLimit = 5;
        co.AddPath(path, jt, et);
        co.Execute(ref out_path, offset * scale);
        if(out_path.Count==0)
        {
            return null;
        }
        return ConvertToFloatPointLists(out_path);
    }

    public static System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> GetOutlineFromLine(System.Collections.Generic.List<UnityEngine.Vector3> vs, float offset, ClipperLib.JoinType jt, ClipperLib.EndType et)
    {
        // Same offset with caller-chosen join and end types; MiterLimit 5 only has an effect when
        // jt is a miter join.
        System.Collections.Generic.List<ClipperLib.IntPoint> path = ConvertToIntPointList(vs);
        System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>> out_path = new System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>();
        ClipperLib.ClipperOffset co = new ClipperLib.ClipperOffset();
        co.MiterLimit = 5;
        co.AddPath(path,jt,et);
        co.Execute(ref out_path, offset*scale);
        if(out_path.Count==0)
        {
            return null;
        }
        return ConvertToFloatPointLists(out_path);
    }

    /// <summary>
    /// 为了再次添加阳台时减少问题，将距离目标点最近的点作为轮廓的起始点，并判定方向为正确的方向
    /// </summary>
    public static void ReOrderOutline(System.Collections.Generic.List<UnityEngine.Vector3> outline,UnityEngine.Vector3 target)
    {
        // Finds the edge containing target, testing every edge including the closing one with
        // Utility.IsPointInLine, and rotates the list in place so that edge's end vertex comes
        // first. The loop does not stop early, so with several matching edges the last wins.
        // Example: [A,B,C,D] with the hit on B to C gives index 2, appends A and B, removes the
        // first two, and yields [C,D,A,B] with the winding unchanged.
        HomeTypeCore.LoopData ld = new HomeTypeCore.LoopData(outline.Count);
        ld.isLoop = true;
        UnityEngine.Vector3 temp = UnityEngine.Vector3.zero;
        for (int i = 0; i < outline.Count;i++)
        {
            int next = ld.NextNode(i);
            if (Utility.IsPointInLine(target, outline[i], outline[next]))
            {
                temp = outline[next];
            }
          
        }
        int index = outline.IndexOf(temp);
        if (index != -1)
        {
            outline.AddRange(outline.GetRange(0, index));
            outline.RemoveRange(0, index);
        }


        
    }

    public static float GetArea(UnityEngine.Vector3[] vs)
    {
        // Copies the array into a list and uses the list overload.
        System.Collections.Generic.List<UnityEngine.Vector3> temp = new System.Collections.Generic.List<UnityEngine.Vector3>();
        temp.AddRange(vs);
        return GetArea(temp);
    }


    public static float GetArea(System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        // Clipper returns the signed area in squared integer units, so it is divided by scale
        // squared: a 2 by 3 rectangle scales to 20000 by 30000, area 600000000, which gives 6. The
        // sign is kept, so the opposite winding gives a negative area.
        double area = ClipperLib.Clipper.Area(ConvertToIntPointList(vs));
        return System.Convert.ToSingle(area) / (scale * scale);
    }

    public static System.Collections.Generic.List<UnityEngine.Vector3> ExtrudingUp(UnityEngine.Vector3 s,UnityEngine.Vector3 e)
    {
        return null;
    }



    public static void CorrectionOrientation(System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        
        // Reverses vs in place when Clipper reports a true orientation, so afterwards a
        // non-degenerate outline always has the false orientation; the orientation is also logged
        // at error level on each call.
        System.Collections.Generic.List<ClipperLib.IntPoint> ips = ConvertToIntPointList(vs);
        UnityEngine.Debug.LogError(ClipperLib.Clipper.Orientation(ips));
        if (ClipperLib.Clipper.Orientation(ips))
        {
            vs.Reverse();
        }
        
    }

    public static int IsPointInPolygon(UnityEngine.Vector3 p,System.Collections.Generic.List<UnityEngine.Vector3> vs)
    {
        // Returns Clipper's point-in-polygon code for the scaled points: 0 outside, 1 inside, -1
        // on the boundary.
        return ClipperLib.Clipper.PointInPolygon(ConvertToIntPoint(p), ConvertToIntPointList(vs));
    }

    static System.Collections.Generic.Dictionary<string, int> hq;

    static System.Collections.Generic.Dictionary<string, int> hr;
}
