/*
 * Holds a loaded object's materials and applies its material parameters to them. When
 * matURLLoadCount is 0, Start applies the parameters at once. Otherwise Start downloads each
 * package in parallel, PreLoadComplete counts the downloads down, and everything is applied when
 * the last one ends. ModifyMaterial writes each parameter set into the existing Material of the
 * same name and records the values in defalutMaterialParams; textures load asynchronously.
 * ReplaceMaterials merges new parameters into lp.mixPrams and reapplies the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class ObjectData : MonoBehaviour
{	
	public SignalSends sendComm;
	public ConchData conchData;
	public LoadParams lp;
	public int lightmapIndex;
	public bool isMirror;
	public bool isAnimation;
	public Dictionary<string, Material> allMaterials;
	public Dictionary<string, MaterialParams> defalutMaterialParams;	// 默认材质属性
	public Bounds[] meshBounds;
	public Bounds unitBounds;
	public Quaternion initRotation;
	/// <summary>
	/// Must equal the number of parameter sets with a non-empty maturl. It sizes matwww, and
	/// application waits for it to reach 0.
	/// </summary>
	public int matURLLoadCount;
	
	private WWW[] matwww;
	private int curURLLoad;

	void Update()
	{
		if(matwww != null)
		{
			foreach(WWW wc in matwww)
			{
				// Each unfinished download overwrites the global progress, so the last one in the
				// array is the one shown.
				if(wc != null && wc.progress != 1.0f)
					Database.loadProgress = wc.progress;
			}
		}
	}

	void Start()
	{
		if(lp == null || lp.mixPrams == null)  return;
		
		if(matURLLoadCount == 0)
		{
			ModifyMaterial(lp.mixPrams);
		}
		else
		{
			// Slots are numbered 0, 1, 2 and so on, in the order of the parameter sets that have a
			// maturl.
			matwww = new WWW[matURLLoadCount];
			curURLLoad = -1;
			foreach(MaterialParams mp in lp.mixPrams)
			{
				if(mp.maturl != string.Empty)
				{
					++curURLLoad;
					StartCoroutine(PreLoadMaterialPackage(curURLLoad, mp.maturl, mp));
				}
			}
		}
	}

	IEnumerator PreLoadMaterialPackage(int wwwIndex, string path, MaterialParams mp)
	{
		matwww[wwwIndex] = new WWW(Utility.GetPath(path));
		
		yield return matwww[wwwIndex];		
		
		AssetBundle bundle = null;
		
		if(matwww[wwwIndex].error == null && matwww[wwwIndex].url.IndexOf(".ec") >= 0)
		{
			byte[] result = CryptoHelp.DecryptFile(matwww[wwwIndex].bytes);
			AssetBundleCreateRequest mcar = AssetBundle.CreateFromMemory(result);
			yield return mcar;
			bundle = mcar.assetBundle;
		}
		else if(matwww[wwwIndex].error == null)
		{
			bundle = matwww[wwwIndex].assetBundle;
		}
			
		if(bundle != null)
		{
			try{
				Material mat = Instantiate(bundle.mainAsset) as Material;
				if(mat != null)
				{
					mp.urlMaterial = mat;
				}
				bundle.Unload(false);
			}
			catch(Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
		
		// This is reached whether or not the download succeeded, so the countdown always advances.
		PreLoadComplete(path);
	}
	
	private void PreLoadComplete(string path)
	{
		// Busy is set on every completion. It is cleared only when the last package is in and no
		// batch is running.
		Database.matURLLoadCount--;
		matURLLoadCount--;
		Database.state.busy = true;
		
		Debug.LogError("HHHHHHHHHHHHHHHH" + matURLLoadCount);
		
		if(matURLLoadCount == 0)
		{
			matwww = null;
			ModifyMaterial(lp.mixPrams);
			
			if(sendComm != null && !Database.isBatching)
			{
				Database.state.busy = false;
				sendComm.SendSigna(this, "LoadObjects_Success_MaterialPackage=" + path);
				sendComm.SendSigna(this, Database.batchReturnInfo);
			}
		}
	}
	
	private void ModifyMaterial(List<MaterialParams> mixps)
	{
		foreach(MaterialParams mp in mixps)
		{
			if(allMaterials.ContainsKey(mp.name) && allMaterials[mp.name] != null && defalutMaterialParams.ContainsKey(mp.name))
			{
				Material mat = allMaterials[mp.name];
				
				if(mp.urlMaterial != null)
				{
					// The shader and properties are copied into the existing Material, so
					// renderers keep their reference. The downloaded copy is then destroyed and
					// its reference cleared, so a later pass does not copy it again.
					mat.shader = mp.urlMaterial.shader;
					mat.CopyPropertiesFromMaterial(mp.urlMaterial);
					DestroyImmediate(mp.urlMaterial);
					mp.urlMaterial = null;
					
					HomeTypeCore.Utility.SetCubemap(Database.shareCubemap, Database.cubemapChannel, mat);
				}
				else if(mp.shader != string.Empty)
				{
					// A shader alias is mapped through Database.shaderList, and only a shader that
					// is found is applied and recorded.
					string realShaderName = Database.shaderList.ContainsKey(mp.shader) ? Database.shaderList[mp.shader] : string.Empty;
					Shader shader = Shader.Find(realShaderName);
					
					if(shader != null)
					{
						mat.shader = shader;
						
						defalutMaterialParams[mp.name].shader = mp.shader;
					}
				}
				
				if(mp.colorParams != null)
				{
					foreach(KeyValuePair<string, Color> pair in mp.colorParams)
					{
						if(mat.HasProperty(pair.Key))
						{
							mat.SetColor(pair.Key, pair.Value);
							
							SetParams(ref defalutMaterialParams[mp.name].colorParams, pair.Value, pair.Key);
						}
					}
				}
				
				if(mp.floatParams != null)
				{
					foreach(KeyValuePair<string, float> pair in mp.floatParams)
					{
						if(mat.HasProperty(pair.Key))
						{
							mat.SetFloat(pair.Key, pair.Value);
							
							SetParams(ref defalutMaterialParams[mp.name].floatParams, pair.Value, pair.Key);
						}
					}
				}
				
				if(mp.scaleParams != null)
				{
					foreach(KeyValuePair<string, Vector2> pair in mp.scaleParams)
					{
						// A scale key names its texture once Scale is dropped, so _MainTexScale
						// scales _MainTex. The original key is the one recorded.
						string p = pair.Key.Replace("Scale", string.Empty);
						
						if(mat.HasProperty(p))
						{
							mat.SetTextureScale(p, pair.Value);
							
							SetParams(ref defalutMaterialParams[mp.name].scaleParams, pair.Value, pair.Key);
						}
					}
				}
				
				if(mp.texParams != null)
				{
					foreach(KeyValuePair<string, string> pair in mp.texParams)
					{
						// isLoadeds must contain every texture key. Loading is marked in the
						// defaults, not in mp.
						if(mat.HasProperty(pair.Key) && !mp.isLoadeds[pair.Key])
						{
							StartCoroutine(LoadTexture(mp.name, pair.Key, pair.Value));
							
							SetParams(ref defalutMaterialParams[mp.name].texParams, pair.Value, pair.Key);
							
							SetParams(ref defalutMaterialParams[mp.name].isLoadeds, true, pair.Key);
						}
					}
				}
			}
		}
	}
	
	IEnumerator LoadTexture(string matName, string channel, string url)
	{
		WWW www = new WWW(Utility.GetPath(url));
		
		yield return www;
		
		Texture2D downloaded = www.error == null ? www.texture : null;
		if(downloaded != null)
		{
			// The downloaded image is copied into a new RGB24 texture with mipmaps, and the
			// download's own texture is destroyed.
			Texture2D tex = new Texture2D(downloaded.width, downloaded.height, TextureFormat.RGB24, true);
			
			tex.SetPixels(downloaded.GetPixels(0, 0, downloaded.width, downloaded.height));
			tex.Apply();
			
			DestroyImmediate(downloaded, true);
			
			if(allMaterials.ContainsKey(matName) && allMaterials[matName] != null && allMaterials[matName].HasProperty(channel))
			{
				// The channel's previous texture is destroyed before the new one is set.
				DestroyImmediate(allMaterials[matName].GetTexture(channel), true);
				allMaterials[matName].SetTexture(channel, tex);
			}
		}
		
		www = null;
	}

	void SetAsynLoaded()
	{
	}
	
	/// <summary>
	/// Takes the dictionary by ref, so one created here is stored back in the caller's field.
	/// Existing keys are overwritten.
	/// </summary>
	void SetParams<T>(ref Dictionary<string, T> param, T v, string key)
	{
		if(param == null)  param = new Dictionary<string, T>();
		
		if(param.ContainsKey(key))
			param[key] = v;
		else
			param.Add(key, v);
	}
		
	public void ReplaceMaterials(List<MaterialParams> mps)
	{
		if(lp.mixPrams != null && mps != null)
			Debug.LogError(lp.mixPrams.Count + "," + mps.Count);
		
		if(mps != null)
		{
			// lp must be non-null. A null list skips the merge and just reapplies the current
			// parameters.
			lp.mixPrams = MaterialParams.GetMixMaterialParamList(lp.mixPrams, mps);
		}
		
		ModifyMaterial(lp.mixPrams);
		
		foreach(MaterialParams mp in lp.mixPrams)
		{
			mp.Print();
		}
	}
		
	public void ModifyLayer(LayerName name, ModifyType type, GameObject model)
	{
		int layer = LayerMask.NameToLayer(name.ToString());
		
		// Only Add has an effect: each sub name in conchData is found under the model and moved to
		// the layer.
		if(type == ModifyType.Add && conchData != null && conchData.subs != null)
		{
			foreach(string n in conchData.subs)
			{
				GameObject go = HomeTypeCore.Utility.TransformFind(model.transform, n).gameObject;
				go.layer = layer;
			}
		}
	}
}
