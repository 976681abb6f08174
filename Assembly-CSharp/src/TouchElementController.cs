/*
 * Builds the context menu for the selected element and hands it to the pop manager. Start must run
 * first to find the camera controller and pop manager. PopHandler then picks icons by element
 * type, looking their indices up in targetsNames through Utility.GetIconIndex. For a door or
 * window segment it also tests whether a default door and window fit at the touch point, and
 * checks whether the polygon is closed, a balcony or hidden. The door and window properties it
 * allows are left in Database for the menu action to use.
 */
using Building;
using HomeTypeCore;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// 编辑元素状态下，当前选中元素控制
/// <para>
/// 删除按钮控制；
/// </para>
/// </summary>
public class TouchElementController : ElementController
{
    /// <summary>
    /// Found once in Start. PopHandler uses it to test whether the default door or window fits at
    /// the touch position.
    /// </summary>
    private CameraDesignController cameraDesignController;
    /// <summary>
    /// Found in Start. It receives the chosen icon indices and the touch position.
    /// </summary>
    private TouchPopManager popManager;

    private LongPressGesture longPressGesture;
    private TouchScript.Gestures.Simple.SimplePanGesture simplePanGesture;
    private TapGesture tapGesture;

    private PressGesture pressGesture;
    private ReleaseGesture releaseGesture;

    /// <summary>
    /// 图标名称
    /// </summary>
    private string[] targetsNames =
    {
        "Door","Window","Balcony","Delete","Hint","Direction","BalconyOff"
    };

    /// <summary>
    /// Runs the base Start first, then looks up both scene objects. If either is missing,
    /// PopHandler throws when it uses it.
    /// </summary>
    public  void Start()
    {
        base.Start();
        cameraDesignController = FindObjectOfType(typeof(CameraDesignController)) as CameraDesignController;
        popManager = FindObjectOfType(typeof(TouchPopManager)) as TouchPopManager;
    }


    /// <summary>
    /// 弹出处理，弹出后不能推拉物体
    /// </summary>
    /// <param name="mpos"></param>
    public void PopHandler(Vector3 mpos)
    {
        // Cleared on every pop so that a door or window from an earlier touch never stays when
        // this menu does not offer it.
        Database.doorDwp = null;
        Database.windowDwp = null;
        Database.doorWindowMousePos = mpos;

        // Stays null for any element type not handled below, and then no menu is shown.
        int[] indexs = null;
        //构件
        if (type == HomeTypeCore.ElementType.Furniture)
        {
            indexs = Utility.GetIconIndex(targetsNames, new string[] { "Delete" });
        }
        //门窗
        else if (type == HomeTypeCore.ElementType.DoorWindow)
        {
            //1.是否允许弹出门或窗,是否允许弹出阳台
            DoorWindowProperty door = GetDoorParam(0);
            // Uses entry 0 of the default doors and entry 1 of the default windows. Database must
            // hold at least one door and two windows.
            DoorWindowProperty window = GetWindowParam(1);
            bool doorHandler = cameraDesignController.IsAllow(mpos, door);
            bool windowHandler = cameraDesignController.IsAllow(mpos, window);
            // True when CheckSegmentIsHide returns something for the segment between the first two
            // vertices, vis[0] and vis[1].
            bool modelHole = polyController.CheckSegmentIsHide(vis[0].index, vis[1].index) != null;
            bool isHint = true;
            bool isDelete = true;
            bool isBalcony = true;
            //已成型的图片上不可点击阳台(只能删除)
            if (polyController.isLoop)
            {
                // In a closed loop the balcony icon is withheld, but a door or window is still
                // offered if it fits.
                isBalcony = false;
            }
            else if (polyController.isBalcony)
            {
                // A balcony polygon offers no door or window, only BalconyOff, Hint and Delete.
                doorHandler = false;
                windowHandler = false;
            }
            //新加，小烟囱加阳台标记，只允许删除,hole为小烟囱标记
            if (modelHole)
            {
                // A hidden segment overrides the checks above and leaves only Hint and Delete.
                doorHandler = false;
                windowHandler = false;
                isBalcony = false;
            }
            // The order of adding sets the menu order: Door, Window, Balcony or BalconyOff, Hint,
            // Delete. For example, a closed loop where only the door fits gives Door, Hint,
            // Delete.
            List<int> mlist = new List<int>();
            if (doorHandler)
            {
                mlist.AddRange(Utility.GetIconIndex(targetsNames, new string[] { "Door" }));
                // Stores the same property object that passed the fit test.
                Database.doorDwp = door;
            }
            if (windowHandler)
            {
                mlist.AddRange(Utility.GetIconIndex(targetsNames, new string[] { "Window" }));
                Database.windowDwp = window;
            }
            if (isBalcony)
            {
                if (polyController.isBalcony)
                {
                    // The polygon is already a balcony, so the BalconyOff icon is offered instead
                    // of Balcony.
                    mlist.AddRange(Utility.GetIconIndex(targetsNames, new string[] { "BalconyOff" }));
                }
                else
                {
                    mlist.AddRange(Utility.GetIconIndex(targetsNames, new string[] { "Balcony" })); 
                }
               
            }
            if (isHint)
            {
                mlist.AddRange(Utility.GetIconIndex(targetsNames, new string[] { "Hint" }));
            }
            if (isDelete)
            {
                mlist.AddRange(Utility.GetIconIndex(targetsNames, new string[] { "Delete" }));
            }
            indexs = mlist.ToArray();
        }
        //墙
        else if (type == HomeTypeCore.ElementType.Wall)
        {
            indexs = Utility.GetIconIndex(targetsNames, new string[] { "Delete" });
        }
            //文本
        else if (type == HomeTypeCore.ElementType.Label || type == HomeTypeCore.ElementType.CircumZone)
        {
            indexs = Utility.GetIconIndex(targetsNames, new string[] { "Direction", "Delete" });
        }
            //LOGO
        else if (type == HomeTypeCore.ElementType.Logo)
        {
            indexs = Utility.GetIconIndex(targetsNames, new string[] { "Delete" });
        }

        // With a null or empty list nothing is shown and Database.showPop keeps its old value.
        if (indexs != null && indexs.Length > 0)
        {
            //弹出菜单
            transform.hasChanged = false;
            // Set before SetPop is called. The transform's hasChanged flag is reset just above.
            Database.showPop = true;
            popManager.SetPop(indexs, mpos);
        }

    }

    /// <summary>
    /// 门属性
    /// </summary>
    private DoorWindowProperty GetDoorParam(int index)
    {
        // Copies the chosen default door entry field by field into a new property object.
        DoorWindowProperty door = new DoorWindowProperty();
        door.width = Database.defaultDoors[index].width;
        door.height = Database.defaultDoors[index].height;
        door.rise = Database.defaultDoors[index].rise;
        // The id is the prefix followed by the current frame's Time.deltaTime as text.
        door.mid = "abc" + Time.deltaTime;
        door.modelurl = Database.defaultDoors[index].url;//模型地址
        door.maturls = Database.defaultDoors[index].maturls;
        door.iconMatResource = Database.defaultDoors[index].iconMatResource;
        // Overwrites the resource copied on the line above, so every door gets this fixed
        // material.
        door.iconMatResource = "Materials/TouchDoorMaterial";//材质球
        door.mnames = Database.defaultDoors[index].mnames;//需要赋材质球的子节点数组名称
        door.animType = FurnitureAnimType.startClose;//初始化动作
        door.setLayer = LayerName.Door;//设置层级名称
        door.dirction = Database.defaultDoors[index].dirction;
        door.ws = Database.defaultDoors[index].ws;
        return door;
    }

    /// <summary>
    /// 窗属性
    /// </summary>
    /// <returns></returns>
    private DoorWindowProperty GetWindowParam(int index)
    {
        // Works like GetDoorParam, except that dirction is not copied.
        DoorWindowProperty window = new DoorWindowProperty();
        window.width = Database.defaultWindows[index].width;
        window.height = Database.defaultWindows[index].height;
        window.rise = Database.defaultWindows[index].rise;
        window.mid = "edf" + Time.deltaTime;
        window.modelurl = Database.defaultWindows[index].url; //模型地址;
        window.maturls = Database.defaultWindows[index].maturls;
        window.iconMatResource = Database.defaultWindows[index].iconMatResource;
        // Overwrites the copied resource, so every window gets this fixed material.
        window.iconMatResource = "Materials/TouchWindowMaterial_2open";//材质球
        window.mnames = Database.defaultWindows[index].mnames;//需要赋材质球的子节点数组名称
        window.animType = FurnitureAnimType.close2;//初始化动作
        // Windows are put on the Door layer too.
        window.setLayer = LayerName.Door;//设置层级名称
        window.ws = Database.defaultWindows[index].ws;
        return window;
    }
}
