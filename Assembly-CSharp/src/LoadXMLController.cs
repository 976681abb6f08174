using UnityEngine;
using System.Collections;

using Loading.Sketchup;
using Loading.Material;
using Loading.HomeIndefo;

using HomeTypeCore;

public class LoadXMLController : MonoBehaviour {
	public SignalSends sendComm;			// send message to flash

	//local var
	LoadObjectController loadObjectController;
	LoadHomeTypeController loadHomeTypeController;
	WWW xmlwww;
	
	void Update() {
		if (xmlwww != null)
			Database.loadProgress = xmlwww.progress;
	}
	
	//	Initialization
	void Awake() {
		// Both controllers are found once by searching the scene, and LOADSCENEXML relies on them
		// being present.
		loadObjectController = (LoadObjectController)GameObject.FindObjectOfType(typeof(LoadObjectController));
		loadHomeTypeController = (LoadHomeTypeController)GameObject.FindObjectOfType(typeof(LoadHomeTypeController));	
	}
	
	public void LOADSCENEXML(object obj) {
		// This overload sets the batch return message and then loads without admin rights.
		Database.batchReturnInfo = "LoadObjects_Success_Batch=ok";
		LOADSCENEXML(obj, false);
	}

	//	Load One Scene.xml file
	public void LOADSCENEXML(object obj, bool admin) {
		if (!Utility.ActionPermit(admin, obj)) return;
		
		string sceneurl;
		string type;
		var keyValue = obj as System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>;
		if ( keyValue == null)
			return;
		if (!keyValue.ContainsKey("url"))
		   return;
		
		// Busy is set before the download starts. On the success path, this class clears it only
		// when there are no models to load.
		Database.state.busy = true;
		sceneurl = keyValue["url"][0];
		type = (keyValue.ContainsKey("type")) ? keyValue["type"][0] : string.Empty;
		// if it is the new type   delete all the object
		if (type == "new") {
			// With type "new", every existing object is removed before the download begins.
			loadObjectController.FastDeleteAll (admin);
		}
		StartCoroutine(LoadSceneXML(sceneurl));
	}
	
	IEnumerator LoadSceneXML(string url) {
		xmlwww = new WWW(Utility.GetPath(url));
		yield return xmlwww;
		if (xmlwww.error == null) {
			string models = string.Empty;
			string homeType = string.Empty;

			Database.xmlManager.ParseSceneObjectsXML(xmlwww.text, out models, out homeType);

			// Models trigger a batch load. A file that yields neither models nor a home type
			// counts as an XML error.
			if (models != string.Empty || homeType != string.Empty) {
				if(models != string.Empty) {
					loadObjectController.BATCHLOAD(Utility.ParseKeyValueRegex("command=BatchLoad;" + models), true);
				}
				else {
					Database.state.busy = false;
				}
			}
			else {
				sendComm.SendSigna(this, "XML_Error=" + url);
				Database.state.busy = false;
			}
		} else {
			Debug.Log("file URL Error!" + Utility.GetPath(url));
			sendComm.SendSigna(this, "File_URL_Error=" + url);
			Database.state.busy = false;
		}
		// Clearing the handle stops Update from reporting progress.
		xmlwww = null;
	}
}
