// What the build's Resources folders give Resources.Load, where the engine stand-in's default (a blank
// GameObject named after the path) would break the script that loads it: materials (a GameObject is not
// a Material, so the scripts would get null) and prefabs whose components and children the scripts read.
using Player.Scenes;
using UnityEngine;

namespace Player
{
    public static class PlayerResources
    {
        static readonly string[] Materials =
        {
            "Materials/2D/PointMaterial", "Materials/2D/LineMaterial", "Materials/2D/FaceMaterial",
            "Materials/2D/BalconyFaceMaterial", "Materials/2D/BalconyLineMaterial", "Materials/2D/HideLineMaterial",
            "Materials/2D/TPointMaterial", "Materials/2D/TLineMaterial", "Materials/2D/TFaceMaterial",
            "Materials/2D/TBalconyFaceMaterial", "Materials/2D/aMaterial", "Materials/2D/bMaterial", "Materials/2D/sMaterial",
            "Materials/3D/FloorMaterial", "Materials/3D/CeilingMaterial", "Materials/3D/InnerWallMaterial", "Materials/3D/OuterWallMaterial",
            "Materials/staggered", "Materials/staggered2",
            "Materials/DoorMaterial", "Materials/DoorMaterial3", "Materials/DoorMaterial_PushDrag",
            "Materials/WindowMaterial_1open", "Materials/WindowMaterial_2open", "Materials/WindowMaterial_3open", "Materials/WindowMaterial_4open",
            "Materials/TouchDoorMaterial", "Materials/TouchWindowMaterial_2open", "Materials/PostCircularleMaterial",
            "Materials/Wood", "Materials/TouchWood"
        };

        public static void Register()
        {
            foreach (string path in Materials)
            {
                Material m = new Material(Shader.Find("Diffuse"));
                m.name = path.Substring(path.LastIndexOf('/') + 1);
                Resources.Register(path, m);
            }
            // The plan's measure and area texts (PolygonMeasureObject sets their UILabel).
            GameObject text = new GameObject("UI_MeasureText");
            text.AddComponent<UILabel>();
            Resources.Register("UI_MeasureText", text);
            // A row of the notice list (NGUISystemNoticeController): the row is the button, its
            // title holds the [url=...] link, and the icon marks a new notice.
            GameObject notice = new GameObject("UI_ProclamationItem");
            notice.AddComponent<BoxCollider>();
            notice.AddComponent<UIButton>();
            foreach (string label in new[] { "Title", "Time", "Id" })
            {
                GameObject part = new GameObject(label);
                part.transform.parent = notice.transform;
                part.AddComponent<UILabel>().SetDimensions(400, 20);
            }
            GameObject icon = new GameObject("Icon");
            icon.transform.parent = notice.transform;
            icon.AddComponent<UISprite>().spriteName = "公告";
            Resources.Register("UI_ProclamationItem", notice);
            // A plan of the open window (NGUISelectHomeTypeWindow.SetImage): its picture and name load
            // with NGUIAutoLoad; it is selected as a radio and clicked through UIEventTrigger.
            GameObject room = SceneKit.Root("UI_RoomType");
            SceneKit.Add<BoxCollider>(room);
            SceneKit.Add<UITexture>(room);
            SceneKit.Add<UIToggle>(room).group = RoomItems;
            SceneKit.Add<NGUIAutoLoad>(room);
            SceneKit.Add<UIEventTrigger>(room);
            SceneKit.Label(room, "Label", "");
            SceneKit.Prefab(room);
            // A room of the shared walk-through list (NGUINetShareController.List): ticked to choose it.
            GameObject netRoom = SceneKit.Root("Net_RoomList");
            SceneKit.Add<BoxCollider>(netRoom);
            SceneKit.Add<UIToggle>(netRoom);
            SceneKit.Label(netRoom, "Label", "");
            SceneKit.Prefab(netRoom);
            // The page codes and the page input of NGUIPageCodeMaker.
            PageCode("UI_PageCode");
            PageCode("UI_PageCodeSelect");
            GameObject go = SceneKit.Root("UI_PageGoto");
            SceneKit.Button(go, "Button", null, null);
            SceneKit.Label(go, "Num", "");
            SceneKit.InputField(go, "Page");
            SceneKit.Prefab(go);
            // An item of the picture import window's file list (NGUIImportPictureController): its icon,
            // its name and the listener of its clicks.
            GameObject item = SceneKit.Root("Icon_Directory");
            SceneKit.Add<BoxCollider>(item);
            SceneKit.Add<UIEventListener>(item);
            SceneKit.Add<UISprite>(item);
            SceneKit.Label(item, "Label", "");
            SceneKit.Prefab(item);
            // A row of the render list (NGUIRenderListController): its room and time, and the links to
            // its video, stills and panoramas, dim ("_" in the sprite name) until NGUIRenderButtonInfo
            // finds the result there.
            GameObject render = SceneKit.Root("UI_RenderItem");
            SceneKit.Label(render, "Title", "");
            SceneKit.Label(render, "Time", "");
            foreach (string link in new[] { "Ogg", "Static", "Pano" })
            {
                SceneKit.Sprite(render, link, 32, 32).spriteName = link + "_";
                SceneKit.Add<TweenColor>(render.transform.Find(link).gameObject);
            }
            SceneKit.Prefab(render);
            // A still or panorama of a render (NGUIStaticObjectImageController): its picture is the
            // button, and so is its zoom button.
            GameObject image = SceneKit.Root("UI_RenderStatic");
            SceneKit.Add<BoxCollider>(image);
            SceneKit.Add<UITexture>(image).SetDimensions(160, 120);
            SceneKit.Add<UIButton>(image);
            SceneKit.Button(image, "Zoom", null, null);
            SceneKit.Prefab(image);
            // A render camera's icon (NGUIRenderCameraController.Create): its number, the toggle a click
            // selects it with, and the drag that moves the camera.
            GameObject cameraIcon = SceneKit.Root("UI_RenderCameraIcon");
            SceneKit.Add<BoxCollider>(cameraIcon);
            SceneKit.Add<UIToggle>(cameraIcon);
            SceneKit.Add<UIButton>(cameraIcon);
            SceneKit.Add<NGUICameraIconDragDrop>(cameraIcon);
            SceneKit.Label(cameraIcon, "Label", "");
            SceneKit.Prefab(cameraIcon);
            // An entry of the render cameras' list (CameraViewController.RenderCameraList): its number; a
            // click views through that camera (NGUIRenderCameraPosController).
            GameObject entry = SceneKit.Root("UI_RenderCameraSamllIcon");
            SceneKit.Add<BoxCollider>(entry);
            SceneKit.Add<NGUIRenderCameraPosController>(entry);
            SceneKit.Label(entry, "Label", "");
            SceneKit.Prefab(entry);
            // The third-person avatar (ThirdControllerBase; networked for NetController by View3dNet), walked by the
            // Standard Assets stand-ins.
            GameObject role = new GameObject("FullCharacter");
            role.AddComponent<ThirdPersonCharacter>();
            role.AddComponent<ThirdPersonUserControl>().enabled = false;
            Scenes.View3dNet.Character(role);
            Resources.Register("Roles/FullCharacter", role);
            Scenes.View3dCatalogue.RegisterPrefabs();
            UICommBuy.RegisterPrefabs();
        }

        const int RoomItems = 5;

        static void PageCode(string name)
        {
            GameObject go = SceneKit.Root(name);
            SceneKit.Add<BoxCollider>(go);
            SceneKit.Add<UISprite>(go);
            SceneKit.Add<UIButton>(go);
            SceneKit.Label(go, "Label", "");
            SceneKit.Prefab(go);
        }
    }
}
