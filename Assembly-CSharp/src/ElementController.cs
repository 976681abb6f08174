/*
 * Handles dragging and selecting one editable piece of a floor plan: a corner, wall, room face,
 * door or window hole or gap, stairs, label or post. On press it records where the object was
 * grabbed. On drag it snaps the cursor with Utility.MouseCatch, moves the object according to its
 * element type, turns the local vertices in vis into world positions in newvis, and draws guide
 * lines and measurements. On release a short click only selects the element; otherwise the move is
 * written to the owning Polygon and an undo step is recorded. The public Handler methods take a
 * screen position and do the work, while the Unity mouse callbacks only gate and forward to them;
 * all of this shares the static CameraDesignController.selected state.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class ElementController : MonoBehaviour
{
    public Vector3[] facevs;
    /// <summary>
    /// Object position minus the world point under the cursor at press, so a dragged object keeps
    /// the same grab offset instead of jumping its origin to the cursor.
    /// </summary>
    private Vector3 offset;
    /// <summary>
    /// Value removed from polyController.vs when a dragged corner closes an open outline in
    /// OnMouseUpHandler.
    /// </summary>
    public Vector3 vertice;
    public Camera camera;

    public Color color = Color.white;
    public ElementType type;

    public Polygon polyController;

    public int rootID;

    /// <summary>
    /// Vertex positions with their polygon indices in this object's local space; a drag turns them
    /// into world space in newvis.
    /// </summary>
    public VectorIndex[] vis;

    public HoleData hd;

    public StairsData sd;
    public LabelData ld;
    public PostData pd;

    /// <summary>
    /// World-space gap between the root transform and the press point, used by drags that move the
    /// whole root (faces and posts).
    /// </summary>
    private Vector3 parentOffset;
    private Transform parent;
    /// <summary>
    /// World-space copy of vis from the latest drag frame, later committed by OnMouseUpHandler; it
    /// stays null until a drag has run with vis set.
    /// </summary>
    private VectorIndex[] newvis;

    public void Start()
    {
        // Faces and posts are moved by moving this root, not this object.
        parent = transform.root.transform;
        // Drag and release read cdc.polygons and cdc.TestDraw, so Start must have run before any
        // of the handlers.
        cdc = GameObject.Find("CameraDesign").GetComponent<CameraDesignController>();
    }

    private void Update()
    {
        // Mouse handling is skipped when Database.isTouch holds either of these two values; every
        // mouse callback below opens with the same gate.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (CameraDesignController.currentOperate != DesginOps.Free_Transform)
        {
            return;
        }
        if (Database.isScreenWindowPop) return;
        if (Database.nguiEventIntercept) return;

        if (CameraDesignController.selected == null) return;
        if (!gameObject.Equals(CameraDesignController.selected.obj)) return;


        // The input axes are read each frame without scaling by time, so holding a direction moves
        // the selected object by up to one world unit per frame.
        Vector3 pos = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
        if (pos != Vector3.zero)
        {
            transform.position += pos;

            // For posts, the new position is also added to every outline vertex and post vertex
            // before ReBuild, so the stored geometry follows the nudge.
            if (type == ElementType.Post)
            {
                for (int i = 0; i < polyController.vs.Count; i++)
                {
                    polyController.vs[i] += transform.position;
                }
                for (int i = 0; i < polyController.pd.postVs.Count; i++)
                {
                    polyController.pd.postVs[i] += transform.position;
                }
                polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
            }
        }
    }

    private void OnMouseOver()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (Database.isScreenWindowPop) return;
        // In these tool modes, hovering alone makes this element the selection; in Free_Transform,
        // selection comes only from a short click in OnMouseUpHandler.
        if (CameraDesignController.currentOperate == DesginOps.Edit_Length ||
            CameraDesignController.currentOperate == DesginOps.Edit_Face ||
            CameraDesignController.currentOperate == DesginOps.Door_Window ||
            CameraDesignController.currentOperate == DesginOps.Window_Form ||
            CameraDesignController.currentOperate == DesginOps.Setting_Staris||
            CameraDesignController.currentOperate == DesginOps.Structure||
            CameraDesignController.currentOperate == DesginOps.FlowerStanding)
        {
            CameraDesignController.selected = new SelectedElement(gameObject, vis, polyController, type);
        }
        // isOver is recorded in every mode because the click test in OnMouseUpHandler needs the
        // pointer to still be over the object.
        isOver = true;
    }

    private void OnMouseExit()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (CameraDesignController.currentOperate != DesginOps.Free_Transform)
        {
            // Leaving the object clears the hover selection, except in Free_Transform, where a
            // clicked selection must survive the pointer moving away.
            CameraDesignController.selected = null;
        }
        isOver = false;
    }

    private void OnMouseDown()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (CameraDesignController.currentOperate != DesginOps.Free_Transform)
            return;

        if (Database.isScreenWindowPop) return;
        if (Database.nguiEventIntercept) return;

        OnMouseDownHandler(Input.mousePosition);
    }

    private Vector3 downpos;
    private Vector3 transformInitPosition;

    public void OnMouseDownHandler(Vector3 mousePos)
    {
        downpos = camera.ScreenToWorldPoint(mousePos);
        offset = transform.position - downpos;
        if (parent)
        {
            // parent can be missing here only if Start has not run yet, because root always
            // returns a transform.
            parentOffset = parent.transform.position - downpos;
        }

        // The starting position is kept so a Shift-locked wall drag can pin one axis to it.
        transformInitPosition = transform.position;
        if (vis != null)
        {
            // Offset from the first vertex to the grab point in local space, with z zeroed so
            // drags stay in the plan's plane; point, stairs and label drags subtract it.
            delta = vis[0].v - transform.worldToLocalMatrix.MultiplyPoint(downpos);
            delta.z = 0;
        }
        // Press time, compared on release to tell a click from a drag.
        downTime = Time.time;
    }

    private Vector3 delta;

    private CameraDesignController cdc;

    private void OnMouseDrag()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (CameraDesignController.currentOperate != DesginOps.Free_Transform)
            return;

        if (Database.isScreenWindowPop) return;
        if (Database.nguiEventIntercept) return;

        OnMouseDragHandler(Input.mousePosition);
    }

    private float downTime;
    private bool isOver = false;
    public void OnMouseDragHandler(Vector3 mousePos)
    {
        VectorIndex l1 = null;
        VectorIndex l2 = null;
        // Returns the cursor point snapped to nearby geometry; l1 and l2 come back non-null when a
        // vertical or horizontal alignment was found.
        Vector3 v = Utility.MouseCatch(camera.ScreenToWorldPoint(mousePos), cdc.polygons, Database.snapRadius, out l1, out l2);

        Vector3 parentPos = camera.ScreenToWorldPoint(mousePos) + parentOffset;
        Vector3 pos = v + offset;
        // Skipping frames with no movement means transform.hasChanged is only set after real
        // motion, so a plain click commits nothing.
        if (transform.position != pos)
        {
            if (type == ElementType.Face)
            {
                parent.position = parentPos;
            }
            else if (type == ElementType.Point)
            {
                transform.position = pos - delta;

                // Guide lines are redrawn every frame: a red vertical line through l1 and a green
                // horizontal line through l2, each 2000 units long.
                cdc.TestDraw.Clear();
                if (l1 != null)
                {
                    cdc.TestDraw.Set(l1.v - Vector3.up * 1000, l1.v + Vector3.up * 1000, Color.red);
                }
                if (l2 != null)
                {
                    cdc.TestDraw.Set(l2.v - Vector3.right * 1000, l2.v + Vector3.right * 1000, Color.green);
                }
            }
            else if (type == ElementType.Line)
            {
                // Walls follow the raw cursor rather than the snapped point.
                Vector3 p = camera.ScreenToWorldPoint(mousePos) + offset;
                // Shift locks one axis based on the grab delta. For example, delta (3, 1) gives
                // mod 1, so x is pinned to its start value and the wall slides only vertically.
                if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
                {
                    int mod = 0;
                    if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                    {
                        mod = 1;
                    }
                    else
                    {
                        mod = 2;
                    }

                    if (mod == 1)
                    {
                        p.x = transformInitPosition.x;
                    }
                    else if (mod == 2)
                    {
                        p.y = transformInitPosition.y;
                    }
                }

                transform.position = p;
            }
            else if (type == ElementType.Hole || type == ElementType.Gap)
            {
                // The hole's allowed range starts as the whole wall and is narrowed by its
                // neighbours in the list from FindByIndex: the end of the previous hole and the
                // start of the next.
                Vector3 p0 = hd.v0;
                Vector3 p1 = hd.v1;

                List<HoleData> holes = HoleData.FindByIndex(polyController.holes, hd.index0, hd.index1);
                for (int i = 0; i < holes.Count; i++)
                {
                    if (holes[i].id == hd.id)
                    {
                        if (i - 1 >= 0)
                        {
                            p0 = holes[i - 1].holeP1;
                        }
                        if (i + 1 < holes.Count)
                        {
                            p1 = holes[i + 1].holeP0;
                        }
                        break;
                    }
                }

                Vector3 dir = hd.v1 - hd.v0;

                // The limits are pulled inward by half the hole width, so the hole's edges rather
                // than its centre stop at them; they are then made relative to hd.center, because
                // transform.position is an offset from the centre.
                Vector3 sp0 = HomeTypeCore.Utility.MovePointAlongDir(p0, dir, hd.width * 0.5f);
                Vector3 sp1 = HomeTypeCore.Utility.MovePointAlongDir(p1, -dir, hd.width * 0.5f);
                Vector3 d0 = sp0 - hd.center;
                Vector3 d1 = sp1 - hd.center;
                float lerp;
                Vector3 foot = GeometryLib.GetFootpoint(camera.ScreenToWorldPoint(mousePos) + offset, d0, d1, out lerp);
                // minGap is holeGap as a fraction of the range. For example, a range of 4 with
                // holeGap 0.1 gives 0.025, so lerp must fall inside (0.025, 0.975) or the hole
                // stays where it was.
                float minGap = Database.holeGap / Vector3.Distance(d0, d1);
                if (lerp > 0 + minGap && lerp < 1 - minGap)
                {
                    transform.position = foot;
                    polyController.ShowHoleMeasure(Vector3.Lerp(sp0, sp1, lerp), hd.v0, hd.v1);
                }

                //根据鼠标移动的方向判定门和窗的朝向
                Vector3 dirDelta = (camera.ScreenToWorldPoint(mousePos) - downpos).normalized;
                // The sign of the cross product's z value tells which side of the wall the cursor
                // moved toward. Past the threshold this sets the forwards or backwards bit, keeps
                // only the frontleft and right bits, and acts only when that bit was not already
                // set.
                Vector3 dirWall = (p1 - p0).normalized;
                Vector3 cr = Vector3.Cross(dirDelta, dirWall);
                DoorDirction direction = 0;
                if (cr.z > Database.doorChangeDirThreshold && (hd.doorDirction & DoorDirction.forwards) == 0)
                {
                    direction = hd.doorDirction & DoorDirction.frontleft | hd.doorDirction & DoorDirction.right | DoorDirction.forwards;
                }
                else if (cr.z < -Database.doorChangeDirThreshold && (hd.doorDirction & DoorDirction.backwards) == 0)
                {
                    direction = hd.doorDirction & DoorDirction.frontleft | hd.doorDirction & DoorDirction.right | DoorDirction.backwards;
                }
                if (direction != 0)
                {
                    hd.doorDirction = direction;
                }
            }
            else if (type == ElementType.Stairs)
            {
                transform.position = pos - delta;
            }
            else if (type == ElementType.Label)
            {
                transform.position = pos - delta;
            }
            else if (type == ElementType.Post)
            {
                parent.position = parentPos;
            }

            // The updated transform maps each local vertex to world space, and the result is
            // passed through PolygonOperation.Specification while keeping its index.
            if (vis != null)
            {
                Matrix4x4 mtx = transform.localToWorldMatrix;

                newvis = new VectorIndex[vis.Length];
                for (int i = 0; i < vis.Length; i++)
                {
                    newvis[i] = new VectorIndex(PolygonOperation.Specification(mtx.MultiplyPoint(vis[i].v)), vis[i].index);
                }
            }

            polyController.glDrawLine.Clear();
            if (type == ElementType.Point)
            {
                // -1 means the corner has no neighbour on that side, as at the open end of an
                // outline, so no guide line is drawn there.
                int poliIndex = polyController.GetPreIndex(vis[0].index);
                int polsIndex = polyController.GetNextIndex(vis[0].index);

                if (poliIndex != -1) polyController.glDrawLine.Set(newvis[0].v, polyController.vs[poliIndex], Color.blue);
                if (polsIndex != -1) polyController.glDrawLine.Set(newvis[0].v, polyController.vs[polsIndex], Color.blue);
                polyController.ShowPointMeasure(vis[0].index, poliIndex, polsIndex, newvis[0].v);
            }
            else if (type == ElementType.Line)
            {
                // For a wall, the neighbours are the vertex before its first end and the vertex
                // after its second end.
                int poliIndex = polyController.GetPreIndex(vis[0].index);
                int polsIndex = polyController.GetNextIndex(vis[1].index);

                if (poliIndex != -1) polyController.glDrawLine.Set(newvis[0].v, polyController.vs[poliIndex], Color.blue);
                if (polsIndex != -1) polyController.glDrawLine.Set(newvis[1].v, polyController.vs[polsIndex], Color.blue);
                polyController.ShowLineMeasure(vis[0].index, vis[1].index, poliIndex, polsIndex, newvis[0].v, newvis[1].v);
            }
            else if (type == ElementType.Face)
            {
                // The two lines show the drag vector from the centre gc and its leg at gc's own y;
                // ShowFaceMeasure receives the same three points.
                Vector3 end = polyController.gc + pos;
                end.y = polyController.gc.y;
                polyController.glDrawLine.Set(polyController.gc, polyController.gc + pos, Color.blue);
                polyController.glDrawLine.Set(polyController.gc, end, Color.blue);
                polyController.ShowFaceMeasure(polyController.gc, polyController.gc + pos, end);
            }
            else if (type == ElementType.Stairs)
            {
                Vector3 end = polyController.gc + pos;
                end.y = polyController.gc.y;
                polyController.glDrawLine.Set(polyController.gc, polyController.gc + pos, Color.blue);
                polyController.glDrawLine.Set(polyController.gc, end, Color.blue);
                polyController.ShowFaceMeasure(polyController.gc, polyController.gc + pos, end);
            }

            // Marks the object so that OnMouseUpHandler commits the move.
            transform.hasChanged = true;
        }
    }

    public void ChangeDirection()
    {
        // Flips between forwards and backwards: if forwards is unset it is set, otherwise
        // backwards is set if unset; only the frontleft and right bits carry over, and nothing
        // changes when both bits are already set.
        DoorDirction direction = 0;
        if ((hd.doorDirction & DoorDirction.forwards) == 0)
        {
            //当前处于反
            direction = hd.doorDirction & DoorDirction.frontleft | hd.doorDirction & DoorDirction.right | DoorDirction.forwards;
        }
        else if ((hd.doorDirction & DoorDirction.backwards) == 0)
        {
            //当前处于正
            direction = hd.doorDirction & DoorDirction.frontleft | hd.doorDirction & DoorDirction.right | DoorDirction.backwards;
        }
        if (direction != 0)
        {
            hd.doorDirction = direction;
        }
    }

    private void OnMouseUp()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            return;
        }
        if (CameraDesignController.currentOperate != DesginOps.Free_Transform)
            return;

        if (Database.isScreenWindowPop) return;
        if (Database.nguiEventIntercept) return;

        OnMouseUpHandler(Input.mousePosition);
    }

    public void OnTouchLong()
    {
        // A long press selects without the menus a click opens; a missing stairs or label record
        // gives id 0.
        int stairsId = sd == null ? 0 : sd.objId;
        int labelId = ld == null ? 0 : ld.objId;
        CameraDesignController.selected = new SelectedElement(gameObject, vis, polyController, type, stairsId, labelId);
        camera.GetComponent<CameraDesignController>().ReBuildColorAndPosition();
    }


    public void OnMouseUpHandler(Vector3 mousePos)
    {
        // A release within 0.2 s while still over the object counts as a click (for example, 0.15
        // s): it selects, opens the length menu and cancels stencil selection, and commits
        // nothing.
        if (Time.time - downTime < 0.2f && isOver && (CameraDesignController.currentOperate == DesginOps.Free_Transform))
        {
            downTime = 0;
            int stairsId = sd == null ? 0 : sd.objId;
            int labelId = ld == null ? 0 : ld.objId;
            CameraDesignController.selected = new SelectedElement(gameObject, vis, polyController, type, stairsId, labelId);
            camera.GetComponent<CameraDesignController>().ReBuildColorAndPosition();
            camera.GetComponent<CameraDesignController>().PopLengthMenu();
            camera.GetComponent<CameraDesignController>().CancelSelectStencil();
            return;
        }
        if (!transform.hasChanged) return;

        Debug.LogError("XXXX");
        // The hasChanged flag is reset before committing, so a repeated release will not commit
        // the same move twice.
        Database.userInfo.isSaved = false;
        transform.hasChanged = false;
        List<int> dels = null;
        bool isdelete = false;
        cdc.TestDraw.Clear();
        if (type == ElementType.Hole || type == ElementType.Gap)
        {
            // Converts the hole's position to a fraction along the wall. For example, a wall of
            // length 4 with the hole centre 1 unit from v0 gives p = 0.25.
            Vector3 delta = transform.position + hd.center - hd.v0;
            float d = delta.magnitude;
            Vector3 dir = hd.v1 - hd.v0;
            float p = d / dir.magnitude;
            polyController.ReBuildHole(hd.id, p, hd.index0, hd.index1);
        }
        else if (type == ElementType.Stairs)
        {
            // Stairs and labels send their own transform position as the offset to rebuild from.
            Vector3 delta = transform.position;
            polyController.ReBuildStairs(sd.objId, delta, 0);
        }
        else if (type == ElementType.Label)
        {
            Vector3 delta = transform.position;
            polyController.ReBuildLabel(ld.objId, delta);
        }
        else if (type == ElementType.Post)
        {
            // Mirrors the keyboard nudge in Update: the post's offset is folded into its stored
            // vertices before ReBuild.
            for (int i = 0; i < polyController.vs.Count; i++)
            {
                polyController.vs[i] += transform.position;
            }
            for (int i = 0; i < polyController.pd.postVs.Count; i++)
            {
                polyController.pd.postVs[i] += transform.position;
            }
            polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
        }
        else if (newvis != null)
        {
            VectorIndex[] beforemind = new VectorIndex[newvis.Length];
            //记录改变前的顶点
            for (int i = 0; i < newvis.Length; i++)
            {
                // Records each affected vertex's value before the change, under its own index.
                beforemind[i] = new VectorIndex(polyController.vs[newvis[i].index], newvis[i].index);
            }
            if (type == ElementType.Point)
            {
                // Outlines with subvs always go through ReBuild and never through the split path.
                if (polyController.subvs != null)
                {
                    isdelete = polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
                }
                else
                {
                    // A corner dropped within loopThreshold of the first vertex of an open outline
                    // with more than three vertices closes the loop and splits it. For example,
                    // with a threshold of 0.2 and vsLen 5, a drop 0.1 away removes vertice and
                    // calls SplitExecute.
                    Vector3 distance = newvis[0].v - polyController.vs[0];
                    float d = distance.magnitude;
                    if (d < Database.loopThreshold && polyController.vsLen > 3 && !polyController.isLoop && newvis[0].index != 0)
                    {
                        polyController.vs.Remove(vertice);
                        dels = PL_Polygon.SplitExecute(polyController, cdc.polygons, out isdelete);
                    }
                    else if (polyController.isLoop)
                    {
                        // In a closed loop, the moved corner is written into place before
                        // SplitExecute reworks the polygons.
                        polyController.vs[newvis[0].index] = newvis[0].v;
                        dels = PL_Polygon.SplitExecute(polyController, cdc.polygons, out isdelete);
                    }
                    else
                    {
                        isdelete = polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
                    }
                }
            }
            else if (type == ElementType.Line)
            {
                if (polyController.subvs != null)
                {
                    isdelete = polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
                }
                else if (polyController.isLoop)
                {
                    // Each wall end keeps its original z, so only its x and y come from the drag.
                    newvis[0].v.z = polyController.vs[newvis[0].index].z;
                    newvis[1].v.z = polyController.vs[newvis[1].index].z;
                    polyController.vs[newvis[0].index] = newvis[0].v;
                    polyController.vs[newvis[1].index] = newvis[1].v;
                    dels = PL_Polygon.SplitExecute(polyController, cdc.polygons, out isdelete);
                }
                else
                {
                    isdelete = polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
                }
            }
        }
        else if (type == ElementType.Face)
        {
            isdelete = polyController.ReBuild(newvis, type, true, camera.GetComponent<CameraDesignController>().polygons);
        }

        // An undo step is a simple change when nothing was split or deleted, or a split record
        // when SplitExecute returned deleted ids; a delete reported without dels records no step.
        if (dels == null && !isdelete)
        {
            SystemUndo.SimplePolygonChange(polyController);
        }
        else if (dels != null)
        {
            SystemUndo.PolygonSplit(polyController, dels);
        }

        // Clears the drag's guide lines once the move is committed.
        polyController.glDrawLine.Clear();
    }
}

/// <summary>
/// Snapshot of the current selection, stored in the static CameraDesignController.selected; the
/// four-argument constructor leaves stairsID and labelID at 0.
/// </summary>
public class SelectedElement
{
    public GameObject obj;
    public VectorIndex[] vis;
    public Polygon controller;
    public ElementType type;
    public int rootId;

    public int stairsID;
    public int labelID;

    public SelectedElement(GameObject obj,
        VectorIndex[] vis,
        Polygon controller,
        ElementType type)
    {
        this.obj = obj;
        this.vis = vis;
        this.controller = controller;
        this.type = type;
    }

    public SelectedElement(GameObject obj,
        VectorIndex[] vis,
        Polygon controller,
        ElementType type, int stairsID
        , int labelID)
    {
        this.obj = obj;
        this.vis = vis;
        this.controller = controller;
        this.type = type;
        this.stairsID = stairsID;
        this.labelID = labelID;
    }

    /// <summary>
    /// Joins the object's instance id, the object, the controller and the type, separated by
    /// commas.
    /// </summary>
    public static string Print(SelectedElement se)
    {
        return se.obj.GetInstanceID() + "," + se.obj + "," + se.controller + "," + se.type;
    }
}
