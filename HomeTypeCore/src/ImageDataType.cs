/*
 * Kind of a catalogue item (ImageData.type). The drop switch needs OldModel, FixedModel,
 * GroupModel, Window, Door and SkyWindow to be distinct; the other spellings are aliases.
 */
namespace HomeTypeCore
{
    public enum ImageDataType
    {
        //可摆放的模型
        OldModel = 0,
        CabinetModel = OldModel,
        ModelObject = OldModel,
        //窗帘按普通模型摆放
        Curtain = OldModel,

        //墙纸、地砖等固定材质
        FixedModel = 1,
        Material = FixedModel,
        FixMaterial = FixedModel,

        //组合
        GroupModel = 2,
        GroupObject = GroupModel,

        Window = 3,
        WindowModel = Window,

        Door = 4,
        DoorModel = Door,

        SkyWindow = 5,

        //背景皮肤
        BackgroundSkin = 6,
        Skin = BackgroundSkin
    }
}
