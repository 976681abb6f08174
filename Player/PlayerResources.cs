// What the build's Resources folders give Resources.Load, where the engine stand-in's default (a blank
// GameObject named after the path) would break the script that loads it: materials (a GameObject is not
// a Material, so the scripts would get null) and prefabs whose components the scripts read.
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
            // The third-person avatar (ThirdControllerBase), walked by the Standard Assets stand-ins.
            GameObject role = new GameObject("FullCharacter");
            role.AddComponent<ThirdPersonCharacter>();
            role.AddComponent<ThirdPersonUserControl>().enabled = false;
            Resources.Register("Roles/FullCharacter", role);
        }
    }
}
