/*
 * OnPop toggles the open background rather than hiding it. OnExist and OnMyself toggle it, show
 * popWindows and set the file list mode.
 */
using UnityEngine;

public class UpPanelController : MonoBehaviour
{
	public GameObject openBackground;
	public GameObject popWindows;
	
	public FileListController filelistController;

	void OnPop()
	{
		openBackground.SetActive (!openBackground.activeSelf);
	}

	void OnCloseWindow()
	{
		popWindows.SetActive (false);
	}

	void OnExist()
	{
		OnPop();
		popWindows.SetActive(true);
		filelistController.SetType(OpenFileType.Exist);
	}

	void OnMyself()
	{
		OnPop();
		popWindows.SetActive(true);
		filelistController.SetType(OpenFileType.Myself);
	}
}
