/*
 * Sets app-wide values in Database at startup: the build type from AppType, the Windows platform,
 * and for touch builds the touch input source that matches the OS, along with multi-touch and two
 * ruler line colours. Four feature flags are set to false and mirrored into PlayerPrefs as
 * "True"/"False" strings. Static Change helpers swap an NGUI sprite to a branding sprite name held
 * in Database. The private Set methods override the branding names or the flags and company for
 * particular customers.
 */
using UnityEngine;
using HomeTypeCore;

/// <summary>
/// NGUI应用客户分割
/// </summary>
public class NGUISeparationCustomer : MonoBehaviour
{
	/// <summary>
	/// 应用类型
	/// </summary>
	public string AppType;

	public GameObject input;

	public TouchScript.InputSources.Win7TouchInput win7;

	public TouchScript.InputSources.Win8TouchInput win8;

	void Awake()
	{
		Database.isTouch = AppType;
		Database.platformType = PlatformType.Windows;
		
		if (Database.isTouch == "T" || Database.isTouch == "W")
		{
			OSVersion osVersion = Utility.GetOSVersion();
			
			// Only Win7 and Win8 pick an input source; any other version leaves both components as
			// they are.
			if (osVersion == OSVersion.Win7)
			{
				win7.enabled = true;
				win8.enabled = false;
			}
			else if (osVersion == OSVersion.Win8)
			{
				win8.enabled = true;
				win7.enabled = false;
			}
				
			Debug.Log(osVersion);
			Input.multiTouchEnabled = true;
			// Channel values are given on a 0–255 scale and divided to Unity's 0–1 range.
			Database.ruleLineC1 = new Color(34f / 255, 48f / 255, 74f / 255);
			Database.ruleLineC2 = new Color(45f / 255, 64f / 255, 98f / 255);
		}

		Database.notSaveOpenFile = false;
		Database.closeUsePassword = false;
		Database.hideRenderCameraIcon = false;
		Database.notEditRenderCamera = false;
		
		// The in-memory flags and the PlayerPrefs copies are written together, so both hold the
		// same values.
		PlayerPrefs.SetString("notSaveOpenFile", Database.notSaveOpenFile.ToString());
		PlayerPrefs.SetString("closeUsePassword", Database.closeUsePassword.ToString());
		PlayerPrefs.SetString("hideRenderCameraIcon", Database.hideRenderCameraIcon.ToString());
		PlayerPrefs.SetString("notEditRenderCamera", Database.notEditRenderCamera.ToString());
	}

	/// <summary>
	/// 定制客户的配置
	/// </summary>
	void SetMellevia()
	{
		Database.isCheckUpgrade = false;
		Database.logo = "2Dlogo_mellevia";
		Database.aboutLogo = "大Logo_mellevia";
		Database.loginBg = "登录_mellevia";
		Database.registerBg = "注册_mellevia";
		Database.quitAppBg = "谢谢使用_mellevia";
		Database.timeout = "连接超时_mellevia";
		Database.exitButton = "立刻退出_mellevia";
	}

	/// <summary>
	/// 修改Logo
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeLogo(GameObject obj)
	{
		Change(obj, Database.logo);
	}

	/// <summary>
	/// 修改关于Logo
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeAboutLogo(GameObject obj)
	{
		Change(obj, Database.aboutLogo);
	}

	/// <summary>
	/// 修改登录界面图片
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeLoginBg(GameObject obj)
	{
		Change(obj, Database.loginBg);
	}

	/// <summary>
	/// 修改注册图片
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeRegisterBg(GameObject obj)
	{
		Change(obj, Database.registerBg);
	}

	/// <summary>
	/// 修改退出图片
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeQuitAppBg(GameObject obj)
	{
		Change(obj, Database.quitAppBg);
	}

	/// <summary>
	/// 修改超时图片
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeTimeoutBg(GameObject obj)
	{
		Change(obj, Database.timeout);
	}

	/// <summary>
	/// 修改退出按钮图片
	/// </summary>
	/// <param name="obj"></param>
	public static void ChangeExitButtonBg(GameObject obj)
	{
		Change(obj, Database.exitButton);
	}

	/// <summary>
	/// Does nothing when the object is null, has no UISprite, or the name is empty, so the existing
	/// sprite stays. Otherwise it sets the sprite and resizes the widget to the sprite's pixel
	/// size.
	/// </summary>
	static void Change(GameObject obj, string img)
	{
		UISprite sprite = null;

		if (obj != null)
		{
			sprite = obj.GetComponent<UISprite>();
		}

		if (!string.IsNullOrEmpty(img) && sprite != null)
		{
			sprite.spriteName = img;
			UIWidget widget = sprite.GetComponent<UIWidget>();
			widget.MakePixelPerfect();
		}
	}

	/// <summary>
	/// 设置定制客户
	/// </summary>
	void SetGT()
	{	
		Database.companyName = CompanyName.ZendeZa;

		Database.isCheckUpgrade = false;
		Database.notSaveOpenFile = true;
		Database.closeUsePassword = true;
		Database.hideRenderCameraIcon = true;
		Database.notEditRenderCamera = true;
		PlayerPrefs.SetString("notSaveOpenFile", Database.notSaveOpenFile.ToString());
		PlayerPrefs.SetString("closeUsePassword", Database.closeUsePassword.ToString());
		PlayerPrefs.SetString("hideRenderCameraIcon", Database.hideRenderCameraIcon.ToString());
		PlayerPrefs.SetString("notEditRenderCamera", Database.notEditRenderCamera.ToString());
	}

	/// <summary>
	/// 设置定制客户
	/// </summary>
	void SetELBEVIA()
	{
		Database.companyName = CompanyName.ELBEVIA;

		Database.isCheckUpgrade = false;
		Database.notSaveOpenFile = true;
		Database.closeUsePassword = true;
		Database.hideRenderCameraIcon = true;
		Database.notEditRenderCamera = true;
		PlayerPrefs.SetString("notSaveOpenFile", Database.notSaveOpenFile.ToString());
		PlayerPrefs.SetString("closeUsePassword", Database.closeUsePassword.ToString());
		PlayerPrefs.SetString("hideRenderCameraIcon", Database.hideRenderCameraIcon.ToString());
		PlayerPrefs.SetString("notEditRenderCamera", Database.notEditRenderCamera.ToString());
	}
}
