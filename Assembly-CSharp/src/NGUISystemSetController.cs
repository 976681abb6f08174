/*
 * Edits four option toggles that are committed only when the entered password matches the user's,
 * and guards quitting with the same check. OnEnable shows the current Database values each time
 * the panel opens. OnSubmit copies the toggle states into Database, stores each in PlayerPrefs as
 * a bool string, and closes the window. A wrong password does nothing, leaving the toggles and
 * input as they are.
 */
using UnityEngine;

public class NGUISystemSetController : MonoBehaviour {

    public UIToggle notSaveOpenFile;
    public UIToggle closeUsePassword;
    public UIToggle hideRenderCameraIcon;
    public UIToggle notEditRenderCamera;
    public UIInput pass;

    private NGUICommUIController nguiCommUIController;

    void Awake() {
        nguiCommUIController = (NGUICommUIController)FindObjectOfType(typeof(NGUICommUIController));        
    }

    void OnEnable() {
        notSaveOpenFile.value = Database.notSaveOpenFile;
        closeUsePassword.value = Database.closeUsePassword;
        hideRenderCameraIcon.value = Database.hideRenderCameraIcon;
        notEditRenderCamera.value = Database.notEditRenderCamera;
    }

    public void OnSubmit(string password) {
        if (Database.userInfo.passworld == password) {
            pass.value = string.Empty;
            Database.notSaveOpenFile = notSaveOpenFile.value;
            Database.closeUsePassword = closeUsePassword.value;
            Database.hideRenderCameraIcon = hideRenderCameraIcon.value;
            Database.notEditRenderCamera = notEditRenderCamera.value;

            PlayerPrefs.SetString("notSaveOpenFile", Database.notSaveOpenFile.ToString());
            PlayerPrefs.SetString("closeUsePassword", Database.closeUsePassword.ToString());
            PlayerPrefs.SetString("hideRenderCameraIcon", Database.hideRenderCameraIcon.ToString());
            PlayerPrefs.SetString("notEditRenderCamera", Database.notEditRenderCamera.ToString());
            nguiCommUIController.OnCloseWindow();
        }
    }

    //退出时的密码验证
    public void OnExit(string password) {
        // On a match the window is closed before CommQuit is called.
        if (Database.userInfo.passworld == password) {
            pass.value = string.Empty;
            nguiCommUIController.OnCloseWindow();
            nguiCommUIController.CommQuit();
        }
    }
}
