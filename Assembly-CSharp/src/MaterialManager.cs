/*
 * Applies material changes that arrive as signals. It swaps whole materials on the single selected
 * furniture object and sets fixed materials on floor and wall faces, one at a time or in a batch.
 * Packages are downloaded with WWW and decrypted when the URL contains .ec; each is turned into an
 * AssetBundle whose main asset is instantiated as a Material. Database.state.busy stays set while
 * a download runs. Batch items run one after another, because each finished load starts the next
 * through StartReplaceBatch. Fixed-material choices are also written into the plan polygons and
 * the matching Model3D.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class MaterialManager : MonoBehaviour 
{
	public CameraViewController cameraViewController;
	public SignalSends sendComm;
	/// <summary>
	/// These hold the active furniture download and the active fixed-material download. Update
	/// reports their progress while they are non-null, and the coroutines null them when done.
	/// </summary>
	private WWW matwww;
	private WWW fixedmatwww;
	/// <summary>
	/// Holds the pending batch commands and is non-null only while a batch runs. While it is set,
	/// LoadFixedMaterial keeps the first downloaded material in commMat for the later items.
	/// </summary>
	private List<string> replaceBatch;
	private Material commMat;
	
	private void Update()
	{
		if(matwww != null) Database.commLoading.OnChange(matwww.progress, string.Empty);
		if(fixedmatwww != null) Database.commLoading.OnChange(fixedmatwww.progress, string.Empty);
	}
	
	#region Materials
	public void REPLACEMATERIAL(object obj)
	{
		REPLACEMATERIAL(obj, false);
	}
	public void REPLACEMATERIAL(object obj, bool admin)
	{
		if(!Utility.ActionPermit(admin, obj, CameraName.AloneCamera))
			return;
		
		// Requests are ignored, with no signal, unless exactly one object is selected in the
		// single-object view.
		if(Database.selectedObjects.Count != 1)  return;
		if(Database.state.cameraName != CameraName.AloneCamera)  return;

		Dictionary<string, List<string>> p = obj as Dictionary<string, List<string>>;
		ObjectData od = Database.selectedObjects[0].container.GetComponent<ObjectData>();
		List<Material> selMats = Database.selectedObjects[0].matList;
		List<string> selSubs = Database.selectedObjects[0].subNameList;
		
		// Each material slot needs a sub name at the same index. For example, 3 materials with 3
		// sub names give 3 MaterialParams.
		if(od != null && p != null && selMats != null && selMats.Count > 0 && selMats.Count == selSubs.Count)
		{
			List<MaterialParams> mixPs = new List<MaterialParams>();
			
			for(int i=0; i<selMats.Count; i++)
			{
				// The request dictionary is reused for every slot. Its name and sub entries are
				// overwritten before each MaterialParams is built, so afterwards they hold the
				// last slot's values.
				if(!p.ContainsKey("name"))
					p.Add("name", new List<string>() { selMats[i].name });
				else
					p["name"] = new List<string>() { selMats[i].name };
				
				if(!p.ContainsKey("sub"))
					p.Add("sub", new List<string>() { selSubs[i] });
				else
					p["sub"] = new List<string>() { selSubs[i] };
				
				mixPs.Add(new MaterialParams(p, Database.matAttributeNames));
			}
			
			// A package is downloaded only when exactly one non-empty maturl is given. Otherwise
			// the parameters are applied at once and success is signalled right away.
			if(p != null && p.ContainsKey("maturl") && p["maturl"].Count == 1 && p["maturl"][0] != string.Empty)
			{
				Database.state.busy = true;
				string maturlName = p.ContainsKey("maturlName") ? p["maturlName"][0] : string.Empty;
				StartCoroutine(LoadMaterialPackage(p["maturl"][0], maturlName, mixPs, od));
			}
			else if(mixPs != null)
			{
				od.ReplaceMaterials(mixPs);
				sendComm.SendSigna(this, "ReplaceMaterial_Success_Params=ok");
			}
		}
	}
	IEnumerator LoadMaterialPackage(string url, string matName, List<MaterialParams> mps, ObjectData od)
	{
		url = Utility.ResolveURL(url, Database.platformType);
		matwww = new WWW(Utility.GetPath(url));
		
		yield return matwww;
		
		AssetBundle bundle = null;
		
		// A failed download leaves bundle null, so nothing is applied and no signal is sent, but
		// busy is still cleared below.
		if(matwww.error == null && matwww.url.IndexOf(".ec") >= 0)
		{
			byte[] result = CryptoHelp.DecryptFile(matwww.bytes);
			AssetBundleCreateRequest mcar = AssetBundle.CreateFromMemory(result);
			yield return mcar;
			bundle = mcar.assetBundle;
		}
		else if(matwww.error == null)
		{
			bundle = matwww.assetBundle;
		}
			
		if(bundle != null)
		{
			try{
				// Each parameter set stores the resolved URL, not the one passed in.
				Material mat = Instantiate(bundle.mainAsset) as Material;
				if(mat != null)
				{
					foreach(MaterialParams mp in mps)
					{
						mp.urlMaterial = mat;
						mp.maturl = url;
						mp.maturlName = matName;
					}
				}
				
				od.ReplaceMaterials(mps);
				sendComm.SendSigna(this, "ReplaceMaterial_Success_MaterialPackage=" + url);
				// Unload(false) frees the bundle data but leaves the instantiated material in use.
				bundle.Unload(false);
			}
			catch(Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
		
		Database.state.busy = false;
		matwww = null;
	}
	
	/// <summary>
	/// Puts a given material on every slot of the first selected object. It does no permission,
	/// camera or busy check and sends no signal. maturl is cleared so the entry is not tied to a
	/// package. At least one object must be selected.
	/// </summary>
	public void UndoMaterial(object obj, Material mat)
	{
		Dictionary<string, List<string>> p = obj as Dictionary<string, List<string>>;
		ObjectData od = Database.selectedObjects[0].container.GetComponent<ObjectData>();
		List<Material> selMats = Database.selectedObjects[0].matList;
		List<string> selSubs = Database.selectedObjects[0].subNameList;
	
		if(od != null && p != null && selMats != null && selMats.Count > 0 && selMats.Count == selSubs.Count)
		{
			List<MaterialParams> mixPs = new List<MaterialParams>();
			
			for(int i=0; i<selMats.Count; i++)
			{
				if(!p.ContainsKey("name"))
					p.Add("name", new List<string>() { selMats[i].name });
				else
					p["name"] = new List<string>() { selMats[i].name };
				
				if(!p.ContainsKey("sub"))
					p.Add("sub", new List<string>() { selSubs[i] });
				else
					p["sub"] = new List<string>() { selSubs[i] };
				
				mixPs.Add(new MaterialParams(p, Database.matAttributeNames));
			}		
			
			string maturlName = p.ContainsKey("maturlName") ? p["maturlName"][0] : string.Empty;
			foreach(MaterialParams mp in mixPs)
			{
				mp.urlMaterial = mat;
				mp.maturl = string.Empty;
				mp.maturlName = maturlName;
			}
			od.ReplaceMaterials(mixPs);
		}		
	}
	#endregion	

	#region FixMaterials
	public void REPLACEFIXEDMATERIAL(object obj)
	{
		REPLACEFIXEDMATERIAL(obj, false);
		// The coroutine has already read commMat by this point, since StartCoroutine runs it up to
		// its first yield.
		commMat = null;
	}
	public void REPLACEFIXEDMATERIAL(object obj, bool admin)
	{
		// The request needs objectId, maturl and mid entries; a missing key throws.
		Dictionary<string, List<string>> p = obj as Dictionary<string, List<string>>;
		string objId = p["objectId"][0];
		GameObject go = HomeTypeCore.Utility.FindWithID(objId);
		if(go == null)  { if(admin && replaceBatch != null) StartReplaceBatch(); return; }
		
		int floorLayer = LayerMask.NameToLayer(LayerName.Floor.ToString());
		int elementLayer = LayerMask.NameToLayer(LayerName.Floor_Element.ToString());
		
		// Only objects on the Floor or Floor_Element layers take fixed materials.
		if(go.layer != floorLayer && go.layer != elementLayer)  { if(admin && replaceBatch != null) StartReplaceBatch(); return; }
		// Admin calls come from the batch chain, which runs while busy is already set.
		if(Database.state.busy && !admin)  return;
		
		Database.state.busy = true;
		StartCoroutine(LoadFixedMaterial(go, p["maturl"][0], p["mid"][0], admin));
	}
	IEnumerator LoadFixedMaterial(GameObject obj, string url, string mid, bool admin)
	{
		// Within a batch, commMat holds the material from an earlier item, so the download is
		// skipped.
		if(commMat == null)
		{
			fixedmatwww = new WWW(Utility.ResolveURL(url, Database.platformType));
			
			yield return fixedmatwww;
			
			AssetBundle bundle = null;
			
			if(fixedmatwww.error == null && fixedmatwww.url.IndexOf(".ec") >= 0)
			{
				byte[] result = CryptoHelp.DecryptFile(fixedmatwww.bytes);
				AssetBundleCreateRequest mcar = AssetBundle.CreateFromMemory(result);
				yield return mcar;
				bundle = mcar.assetBundle;
			}
			else if(fixedmatwww.error == null)
			{
				bundle = fixedmatwww.assetBundle;
			}
			
			if(bundle != null)
			{
				Material mat = Instantiate(bundle.mainAsset) as Material;
				if(mat != null)
				{
					obj.GetComponent<MeshRenderer>().material = mat;
					
					// The Model3D is found by the name of the face's parent, and its id selects
					// the polygons that ModifyData updates.
					List<Model3D> m3ds = GameObject.Find(CameraName.CameraView.ToString()).GetComponent<CameraViewController>().model3ds;
					Model3D m3d = Utility.FindModel3DWithName(m3ds, obj.transform.parent.name);
					
					obj.GetComponent<Model3DController>().fma.pid = mid;
					// The plan data records the URL as passed in, before platform resolution.
					ModifyData(obj, url, m3d.id, mid);
				}
				
				if(replaceBatch != null)	// 批量替换时复用已加载的材质，避免重复加载
					commMat = mat;
				
				bundle.Unload(false);
				Resources.UnloadUnusedAssets();
			}
		}
		else
		{
			// Every batch item after the first gets this same Material instance, so their
			// renderers share it.
			obj.GetComponent<MeshRenderer>().material = commMat;
			
			List<Model3D> m3ds = GameObject.Find(CameraName.CameraView.ToString()).GetComponent<CameraViewController>().model3ds;
			Model3D m3d = Utility.FindModel3DWithName(m3ds, obj.transform.parent.name);
			
			obj.GetComponent<Model3DController>().fma.pid = mid;
			ModifyData(obj, url, m3d.id, mid);
		}
		
		// In admin mode, busy stays set and the next batch command starts, whether or not this
		// item loaded. A single call clears the download and busy here.
		if(admin)
		{
			StartReplaceBatch();
		}
		else
		{
			fixedmatwww = null;
			Database.state.busy = false;
		}
	}
	
	/// <summary>
	/// Writes the URL and mid into every polygon whose id matches. The same list object is handed
	/// to the Model3D at the same index in cameraViewController.model3ds, so polygons and model3ds
	/// must stay index-aligned and later writes show in both.
	/// </summary>
	private void ModifyData(GameObject obj, string url, int id, string mid)
	{
		if(Database.pd == null)  return;

		for(int i=0; i<Database.pd.polygons.Count; i++)
		{
			Polygon p = Database.pd.polygons[i];
			if(p.id == id)
			{
				Model3D m3d = cameraViewController.model3ds[i];
				
				// Whole floor and balcony faces keep one value each. The other face types keep
				// per-part lists, indexed by a number taken from the object name.
				if(obj.name == FaceTypeName.Face_Full.ToString() || obj.name == FaceTypeName.Face_Balcony.ToString())
				{
					p.faceObjMat = url;
					p.faceObjMatMid = mid;
				}
				else if(obj.name.IndexOf(FaceTypeName.Face_Sub.ToString()) >= 0)
				{
					// The index is the name with Face_Sub removed, so Face_Sub2 gives 2. The lists
					// are created on first use with one null entry per subvs item, so 4 subvs give
					// four nulls, and then entry 2 is set.
					int ii = (int)HomeTypeCore.Utility.ParseInt(obj.name.Replace(FaceTypeName.Face_Sub.ToString(), string.Empty));
					if(p.faceSubObjsMat == null && p.subvs != null)
					{
						p.faceSubObjsMat = new List<string>();
						for(int j=0; j<p.subvs.Count; j++)  p.faceSubObjsMat.Add(null);
					}
					p.faceSubObjsMat[ii] = url;
					m3d.faceSubObjsMat = p.faceSubObjsMat;

					if(p.faceSubObjsMatMid == null && p.subvs != null)
					{
						p.faceSubObjsMatMid = new List<string>();
						for(int j=0; j<p.subvs.Count; j++)  p.faceSubObjsMatMid.Add(null);
					}
					p.faceSubObjsMatMid[ii] = mid;
					m3d.faceSubObjsMatMid = p.faceSubObjsMatMid;
				}
				else if(obj.name.IndexOf(FaceTypeName.wall_inner.ToString()) >= 0)
				{
					// The slot is the first number that GetNumberArray reads from the name. The
					// lists are sized to the Model3D's inner wall object count.
					int[] indexs = HomeTypeCore.Utility.GetNumberArray(obj.name);
					int ii =  indexs[0];
					if(p.wallInnerObjsMat == null)
					{
						p.wallInnerObjsMat = new List<string>();
						for(int j=0; j<m3d.innerWallObjs.Count; j++)
							p.wallInnerObjsMat.Add(null);
					}
					p.wallInnerObjsMat[ii] = url;
					m3d.wallInnerObjsMat = p.wallInnerObjsMat;
					
					if(p.wallInnerObjsMatMid == null)
					{
						p.wallInnerObjsMatMid = new List<string>();
						for(int j=0; j<m3d.innerWallObjs.Count; j++)
							p.wallInnerObjsMatMid.Add(null);
					}
					p.wallInnerObjsMatMid[ii] = mid;
					m3d.wallInnerObjsMatMid = p.wallInnerObjsMatMid;
				}
				else if(obj.name.IndexOf(FaceTypeName.wall_outer.ToString()) >= 0)
				{
					int[] indexs = HomeTypeCore.Utility.GetNumberArray(obj.name);
					int ii =  indexs[0];
					if(p.wallOutterObjsMat == null)
					{
						p.wallOutterObjsMat = new List<string>();
						for(int j=0; j<m3d.outerWallObjs.Count; j++)
							p.wallOutterObjsMat.Add(null);
					}
					p.wallOutterObjsMat[ii] = url;
					m3d.wallOutterObjsMat = p.wallOutterObjsMat;
					
					if(p.wallOutterObjsMatMid == null)
					{
						p.wallOutterObjsMatMid = new List<string>();
						for(int j=0; j<m3d.outerWallObjs.Count; j++)
							p.wallOutterObjsMatMid.Add(null);
					}
					p.wallOutterObjsMatMid[ii] = mid;
					m3d.wallOutterObjsMatMid = p.wallOutterObjsMatMid;
				}
				else if(obj.name.IndexOf(FaceTypeName.wall_footLine.ToString()) >= 0)
				{
					int[] indexs = HomeTypeCore.Utility.GetNumberArray(obj.name);
					int ii = indexs[0];
					// Foot lines are told apart by name. Outside lines and plain lines are sized
					// to lineWallObjs, while other lines always get exactly two slots.
					if(obj.name.IndexOf("outside") >= 0)
					{
						if(p.wallLineOutsideObjsMat == null)
						{
							p.wallLineOutsideObjsMat = new List<string>();
							for(int j=0; j<m3d.lineWallObjs.Count; j++)
								p.wallLineOutsideObjsMat.Add(null);
						}
						p.wallLineOutsideObjsMat[ii] = url;
						m3d.wallLineOutsideObjsMat = p.wallLineOutsideObjsMat;
						
						if(p.wallLineOutsideObjsMatMid == null)
						{
							p.wallLineOutsideObjsMatMid = new List<string>();
							for(int j=0; j<m3d.lineWallObjs.Count; j++)
								p.wallLineOutsideObjsMatMid.Add(null);
						}
						p.wallLineOutsideObjsMatMid[ii] = mid;
						m3d.wallLineOutsideObjsMatMid = p.wallLineOutsideObjsMatMid;
					}
					else if(obj.name.IndexOf("other") >= 0)
					{
						if(p.wallLineOtherObjsMat == null)
						{
							p.wallLineOtherObjsMat = new List<string>();
							for(int j=0; j<2; j++)
								p.wallLineOtherObjsMat.Add(null);
						}
						p.wallLineOtherObjsMat[ii] = url;
						m3d.wallLineOtherObjsMat = p.wallLineOtherObjsMat;
						
						if(p.wallLineOtherObjsMatMid == null)
						{
							p.wallLineOtherObjsMatMid = new List<string>();
							for(int j=0; j<2; j++)
								p.wallLineOtherObjsMatMid.Add(null);
						}
						p.wallLineOtherObjsMatMid[ii] = mid;
						m3d.wallLineOtherObjsMatMid = p.wallLineOtherObjsMatMid;
					}
					else
					{
						if(p.wallLineObjsMat == null)
						{
							p.wallLineObjsMat = new List<string>();
							for(int j=0; j<m3d.lineWallObjs.Count; j++)
								p.wallLineObjsMat.Add(null);
						}
						p.wallLineObjsMat[ii] = url;
						m3d.wallLineObjsMat = p.wallLineObjsMat;
						
						if(p.wallLineObjsMatMid == null)
						{
							p.wallLineObjsMatMid = new List<string>();
							for(int j=0; j<m3d.lineWallObjs.Count; j++)
								p.wallLineObjsMatMid.Add(null);
						}
						p.wallLineObjsMatMid[ii] = mid;
						m3d.wallLineObjsMatMid = p.wallLineObjsMatMid;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns each content entry into a ReplaceFixedMaterial command that shares maturl and mid. For
	/// example, content objectId=12 gives command=ReplaceFixedMaterial;maturl=U;objectId=12;mid=M.
	/// commMat is cleared so that the first item downloads the package.
	/// </summary>
	public void REPLACEFIXEDMATERIAL_BATCH(object obj)
	{
		Dictionary<string, List<string>> p = obj as Dictionary<string, List<string>>;
		replaceBatch = new List<string>();
		commMat = null;
		string maturl = p["maturl"][0];
		string mid = p["mid"][0];
		
		foreach(string content in p["content"])
		{
			string command = "command=ReplaceFixedMaterial;maturl=" + maturl + ";" + content + ";mid=" + mid;
			replaceBatch.Add(command);
		}
		
		StartReplaceBatch();
	}
	
	/// <summary>
	/// Takes the first pending command and runs it in admin mode. LoadFixedMaterial calls back here
	/// when that item ends, so items run strictly in order. When the list is empty, all batch state
	/// and busy are reset.
	/// </summary>
	private void StartReplaceBatch()
	{
		if(replaceBatch != null && replaceBatch.Count > 0)
		{
			string command = replaceBatch[0];
			replaceBatch.RemoveAt(0);
			REPLACEFIXEDMATERIAL(HomeTypeCore.Utility.ParseKeyValueRegex(command), true);
		}
		else
		{
			commMat = null;
			replaceBatch = null;
			fixedmatwww = null;
			Database.state.busy = false;
		}
	}
	#endregion
}
