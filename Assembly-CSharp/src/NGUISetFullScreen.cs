/*
 * In full-screen mode, sizes the window to the primary screen at startup (fixed at 1920x1080 when
 * isTouch is "T") and resizes the native window to match. It then loads the "<isTouch>Update"
 * scene if the size is at least 1024x768, and otherwise shows a sprite whose Close quits. Outside
 * full-screen mode it loads that scene directly.
 */
using UnityEngine;

/// <summary>
/// NGUI设置全屏
/// </summary>
public class NGUISetFullScreen : MonoBehaviour
{
	public UISprite sprite;

	Resolution[] res;

	void Start()
	{
		if (Database.isFullScrreen)
		{
			res = Screen.resolutions;

			Resolution r = res[res.Length - 1];
			Database.maxW = r.width > 1920 ? 1920 : r.width;
			Database.maxH = r.width > 1080 ? 1080 : r.height;

			// The size comes from the Windows Forms primary screen bounds.
			Database.maxW = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
			Database.maxH = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

			// 触摸屏保证分辨率为1920*1080
			if (Database.isTouch == "T")
			{
				Database.maxW = 1920;
				Database.maxH = 1080;
			}

			Screen.SetResolution(Database.maxW, Database.maxH, false, 1);

			try
			{
				// The app quits if its window cannot be found by name or if resizing throws.
				System.IntPtr windowHandle = HomeTypeCore.Core.FindWindowHandle(Database.appName);

				if (windowHandle != System.IntPtr.Zero)
				{
					HomeTypeCore.Core.AdjustWindow(windowHandle, Database.maxW, Database.maxH);
				}
				else
				{
					Application.Quit();
				}
			}
			catch (System.Exception)
			{
				Application.Quit();
			}

			// For example, 1280x720 fails the height test and shows the sprite instead of loading
			// the scene.
			if (Database.maxW >= 1024 && Database.maxH >= 768)
			{
				Application.LoadLevel(Database.isTouch + "Update");
			}
			else
			{
				NGUITools.SetActive(sprite.gameObject, true);
			}
		}
		else
		{
			Application.LoadLevel(Database.isTouch + "Update");
		}
	}

	/// <summary>
	/// 关闭
	/// </summary>
	public void Close()
	{
		Application.Quit();
	}
}
