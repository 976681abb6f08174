/*
 * Answers scene requests by sending the scene objects XML, or by capturing the screen and either
 * returning it as Base64 in a signal or posting it to a URL.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class SceneManager : MonoBehaviour 
{
	public SignalSends sendComm;

	#region Methods
	public void CREATESCENEOBJECTSXML(object obj)
	{
		sendComm.SendSigna(this, "SceneObjects_XML=" + Database.xmlManager.CreateSceneObjectsXML());
	}
	
	public void GETSNAPSHOT(object obj)
	{
		Dictionary<string, List<string>> p = obj as Dictionary<string, List<string>>;
		
		// A url entry is required. An empty url returns the image in the signal, and any other
		// value uploads it.
		if(p == null || !p.ContainsKey("url"))  return;
		
		StartCoroutine(SaveImageData(p["url"][0]));
	}
	
	IEnumerator SaveImageData(string url)
	{
		// ReadPixels needs the frame fully rendered, which is why it waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		
		byte[] bytes = ReadScreen();
		
		// A failed capture returns null and sends no signal.
		if(bytes != null)
		{
			if(Application.platform == RuntimePlatform.WindowsEditor)
			{
				string thisname = "aaaa.png";
				try
				{
					using(FileStream file = new FileStream("d:/" + thisname, FileMode.Create))
					{
						file.Write(bytes, 0, bytes.Length);
					}
				}
				catch(IOException) {}
				catch(UnauthorizedAccessException) {}
			}
			
			if(url == string.Empty)
			{
				sendComm.SendSigna(this, "SnapshotData=" + Convert.ToBase64String(bytes));
			}
			else
			{
				StartCoroutine(SaveImage(url, bytes));
			}
		}
	}
	
	IEnumerator SaveImage(string url, byte[] bytes)
	{	
		WWWForm form = new WWWForm();
		
		// The PNG is sent as Base64 in the imageData form field, and success or failure is
		// signalled along with the URL.
		form.AddField("imageData", Convert.ToBase64String(bytes));
		
		WWW w = new WWW(url, form);
		
		yield return w;
		
		if(w.error == null)
		{
			sendComm.SendSigna(this, "SaveImage_Success=" + url);
		}
		else
		{
			sendComm.SendSigna(this, "SaveImage_Fail=" + url);
		}		
	}
	
	private byte[] ReadScreen()
	{
		try{
			int width = Screen.width;
			int height = Screen.height;
			
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
			tex.Apply();
			
			// Keeps the screen's aspect at Database.snapshotWidth; for example, 1920x1080 at width
			// 800 gives 800x450.
			float ratio = (float)Screen.height / (float)Screen.width;
			
			int twidth = Database.snapshotWidth;
			int theight = (int)(twidth * ratio);
			byte[] result = HomeTypeCore.Utility.ScaleTex(tex, twidth, theight).EncodeToPNG();
			
			Destroy(tex);
			return result;
			
		}catch{ return null; }
	}
	#endregion
}
