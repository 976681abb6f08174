/*
 * Spawns the local player character when this component is enabled, and removes it when disabled.
 * Enabling loads a character shape from Resources at the remembered position, or at the terrain
 * default when none is remembered. It then hooks the user control, camera rig and
 * CameraViewController to the character. Disabling records the position and camera yaw, hides the
 * rig and destroys the character.
 */
using UnityEngine;
/// <summary>
/// 同一主角控制器，进入漫游和上帝模式时，附加到FullCharacter上
/// </summary>
public class ThirdControllerBase : MonoBehaviour
{
    public GameObject lookCameraRig;
    public Camera thirdCamera;
    private int modelIndex;
    public Terrain terrain;
    private float playerRotationAngle;
    string[] modeShapes = {"Roles/FullCharacter", "Roles/FullCharacter_Old", "Roles/FullCharacter_Max"};
    private Vector3 playerPosition = Vector3.zero;
    void OnDisable()
    {
        playerPosition = Database.playerRole.transform.position;
        playerRotationAngle = lookCameraRig.transform.rotation.eulerAngles.y;
        lookCameraRig.SetActive(false);
        DestroyImmediate(Database.playerRole);
    }
    void OnEnable()
    {
        CreateRole(RoleType.Local);
    }
    public void CreateRole(RoleType type)
    {
        // A zero position or angle means nothing is remembered yet.
        if (playerPosition == Vector3.zero) playerPosition = terrain.GetComponent<TerrainController>().GetPalyerPosition();
        if (playerRotationAngle == 0) playerRotationAngle = terrain.GetComponent<TerrainController>().GetPlayerRotationAngle(playerPosition);       
        // For other role types nothing is spawned, and the existing Database.playerRole is wired
        // up instead.
        if (type == RoleType.Local)
        {
            Object obj = Resources.Load(modeShapes[modelIndex]);            
            Database.playerRole = Instantiate(obj, playerPosition,Quaternion.identity) as GameObject;
        }
        //Move 脚本自己处理
        ThirdPersonUserControl userController = Database.playerRole.GetComponentInChildren<ThirdPersonUserControl>();
        userController.SetCamera(thirdCamera.transform); 
        userController.enabled = true;
        //摄像机绑定
        lookCameraRig.SetActive(true);
        lookCameraRig.GetComponent<FreeLookCam>().SetInitRotation(playerRotationAngle);
        CameraViewController cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        cvc.thirdPersonController = Database.playerRole ;
    }
}
