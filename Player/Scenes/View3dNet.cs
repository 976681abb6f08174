// Scene "<isTouch>3dView", its shared walk-through (NetView, J70): "NetController" with NetController, hidden until
// CameraViewController's SetNetView shows it; it looks through the third-person free-look rig and starts on the terrain.
// And the networked avatar "Roles/FullCharacter" as PhotonNetwork.Instantiate makes it: its PhotonView observes
// ViewCharacter, which walks the copies of other players' avatars, and NetRPCData takes the master's map of animated goods.
using UnityEngine;

namespace Player.Scenes
{
    public static class View3dNet
    {
        public static void Build(CameraViewController cvc, GameObject rig, Camera rigCamera, Terrain terrain)
        {
            NetController net = SceneKit.Add<NetController>(SceneKit.Root("NetController"));
            net.lookCameraRig = rig;
            net.thirdCamera = rigCamera;
            net.terrain = terrain;
            cvc.netController = net;
        }

        public static void Character(GameObject role)
        {
            PhotonView view = role.AddComponent<PhotonView>();
            view.observed = role.AddComponent<ViewCharacter>();
            view.synchronization = ViewSynchronization.Unreliable;
            role.AddComponent<NetRPCData>();
        }
    }
}
