/*
 * Names of the Unity layers (and tags) the program uses. ToString() is handed to
 * LayerMask.NameToLayer and used as a tag, so every value keeps its own name, except the layers the
 * house is built on (PL_ModelDraw), which are the layers the 3D view's cameras draw and pick and the
 * fixed materials take (Floor, Ceiling), and the layers of the loaded models: the plan's doors and
 * windows' objLayer (Goods, CasementWindow, and Door, which the 2D door and window tools set), the layer
 * the walk-through's look ray and the storey filter read, is the layer the clicks pick (MavicCore) and
 * selection accepts (FuncMesh); the furniture's (Furniture, and a catalogue drop's default up) is the models' collider
 * layer the 3D view draws (ModelCollider), the other layer the clicks pick (CeilingCore) and selection
 * accepts (Light_Mesh) and the one delete-all scans (WORK), apart from Goods so that
 * XMLManager.GetAllModels saves only furniture; and the single-object view's layer (ObjectEdit) is the one its clicks pick
 * (Range): those names are aliases.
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
        FurnitureCenter,
        AnimableBundle,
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
        StickObject,
        RoomDesignBuildLayer0,

        //生成的房间网格所在的层（在最后，不影响其后成员的值）
        modelFaceLayer = Floor,
        modelInnerWallLayer = Floor,
        modelOuterWallLayer = Floor,
        modelCeiling2Layer = Ceiling,
        Furniture = ModelCollider,
        up = ModelCollider,
        Light_Mesh = ModelCollider,
        CeilingCore = ModelCollider,
        WORK = ModelCollider,
        CasementWindow = Goods,
        Door = Goods,
        MavicCore = Goods,
        FuncMesh = Goods,
        Range = ObjectEdit
    }
}
