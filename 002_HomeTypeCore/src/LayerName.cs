/*
 * Names of the Unity layers (and tags) the program uses. ToString() is handed to
 * LayerMask.NameToLayer and used as a tag, so every value keeps its own name: no aliases here.
 */
namespace HomeTypeCore
{
    public enum LayerName
    {
        //相机裁剪与选择
        Default,
        Default2,
        UI,
        Goods,
        ModelCollider,
        ObjectEdit,
        Wallpaper,
        Floor,
        Ceiling,
        Mirror,
        Ignore_Raycast,

        //生成的平面与房间网格
        modelFaceLayer,
        modelInnerWallLayer,
        modelOuterWallLayer,
        modelCeiling2Layer,
        HoleLayer,
        StaticLayer,
        Polygon,
        BlockPickLayer,
        ground,
        HomeType_Road,
        Room,

        //加载的模型与拾取
        SceneObject,
        FreedomObject,
        HouseWall,
        WORK,
        Furniture,
        FurnitureCenter,
        MavicCore,
        CeilingCore,
        AnimableBundle,
        FuncMesh,
        Light_Mesh,
        Range,
        Obstructor,
        User,
        UserBase,
        Floor_Element,

        //NGUI 相机与事件层
        Layer_15,
        Layer_16,
        Layer_17,
        Layer_18,
        UI_Mid,
        UI_Max,
        RightPopUp,
        Normal,
        NoImage,

        //加载命令中的 objLayer（同时作为 tag）
        up,
        Door,
        CasementWindow,
        StickObject,
        RoomDesignBuildLayer0
    }
}
