/*
 * Turns the base class's measurement results into labels in the interface layer. Each measure call
 * gets results from the base class, and SetText then creates one label per result. The label's
 * position is projected through the drawing camera to the screen, then back through the camera
 * under the container's root. Every label is kept in a list, so Clear can destroy the labels along
 * with the base class's marks.
 */
using UnityEngine ;
using System.Collections.Generic ;

public class SingleWallInfo
{
	public float leftLandline;			//到左边长方形的公告线的距离
	public float rightLandline;			//到右边长方形的公告线的距离
}


public class PolygonMeasureObject : HomeTypeCore.PolygonMeasure
{
	/// <summary>
	/// Every label this object has created. Clear destroys the labels and empties the list.
	/// </summary>
	private List<GameObject> nguitms;

	private GameObject measureContainer ;
	private Camera camera ;

	private string textPrefab= "UI_MeasureText";

	private string textPrefabBig = "UI_MeasureTextBig";

	/// <summary>
	/// Takes the label container and the drawing camera from the polygon.
	/// </summary>
	public PolygonMeasureObject(HomeTypeCore.GLDrawLine gl,Polygon p)  
	{

		this.gl = gl;
		radius = 0.5f;
		color = new Color(0.8f, 0.8f, 0.8f, 1);

		nguitms = new  List<GameObject>() ;

		measureContainer = p.measureContainer;
		camera = p.camera ;

	}




	/// <summary>
	/// 测量标记基于模版
	/// </summary>
	/// <param name="gl"></param>
	/// <param name="measureValueText"></param>
	/// <param name="measureValueTextAngle"></param>
	/// <param name="measureContainer"></param> 
	/// <param name="camera"></param>
	public PolygonMeasureObject(HomeTypeCore.GLDrawLine gl, tk2dTextMesh measureValueText, tk2dTextMesh measureValueTextAngle, GameObject measureContainer,Camera camera)
	{
		
		this.gl = gl;
		radius = 0.5f;
		color = new Color(0.8f, 0.8f, 0.8f, 1);
		
		this.camera = camera;
		this.measureContainer = measureContainer;

		this.nguitms = new List<GameObject>() ;

	}
	
	/// <summary>
	/// Declared without override, so it runs only when called through this type.
	/// </summary>
	public void Clear()
	{
		base.Clear();

		
		if(this.nguitms != null)
		{
			foreach(GameObject go in this.nguitms)
			{
				GameObject.DestroyImmediate(go) ;
			}
			// Emptying the list stops a later Clear from touching labels that were already
			// destroyed.
			this.nguitms.Clear();
		}

	}
	#region 长度测量

	/// <summary>
	/// 画线过程中的折线标注，不闭合
	/// </summary>
	public void MeasureLineLength(List<Vector3[]> pvls, List<Vector3> pvs)
	{
		MeasureLineLength(pvls, pvs, false);
	}

	/// <summary>
	/// 测量长度 取路径参数
	/// </summary>
	/// <param name="vls"></param>
	public void MeasureLineLength(List<Vector3[]> pvls, List<Vector3> pvs, bool isLoop)
	{


		List<HomeTypeCore.MeasuureResult> outline = null;

		List<HomeTypeCore.MeasuureResult> nplans = null;

		// The base class fills two result lists, and both are labelled the same way.
		base.MeasureLineLength(pvls,pvs,isLoop,out outline, out nplans);


		this.SetText(outline);

		this.SetText(nplans);
	


	}

	/// <summary>
	/// 这个方法，用于画户型框开始后，只要能找到路径，就要画出标注来；
	/// 缺少 路径参数。
	/// </summary>
	/// <param name="vls"></param>
	public void MeasureLineLength(List<Vector3[]> pvls, int index, Color color)
	{

		List<HomeTypeCore.MeasuureResult> result;
		
		base.MeasureLineLength(pvls,index,color,out result);


		SetText(result);
	
		
	}

	/// <param name="vs"></param>
	/// <param name="i">要计算的中点</param>
	/// <param name="pre">左邻中点坐标</param>
	/// <param name="next">右邻中点坐标</param>
	public void MeasureLineAngle(List<Vector3> vs, int i, int pre, int next, Color color)
	{
		HomeTypeCore.MeasuureResult result2;

		base.MeasureLineAngle(vs,i,pre,next,color,out result2);


		// SetText takes a list, so the single angle result is wrapped in a one-item list.
		List<HomeTypeCore.MeasuureResult> resulttemp = new List<HomeTypeCore.MeasuureResult>();
		resulttemp.Add(result2);

		SetText(resulttemp);
		
	}



	void SetText(List<HomeTypeCore.MeasuureResult> results)
	{

		foreach(HomeTypeCore.MeasuureResult ms in results )
		{


			Vector3 worldpostion = ms.position;
			// Flattening z means each point is projected from the drawing's z = 0 plane.
			worldpostion.z = 0;

			Vector3 screenpostion = camera.WorldToScreenPoint(worldpostion);

			// Converts the screen point back to world space with the first camera under the
			// container's root, which places the label in the interface layer.
			screenpostion = measureContainer.transform.root.GetComponentInChildren<Camera>().ScreenToWorldPoint(screenpostion);
			
			// Keeps every label on the interface plane, whatever depth the point had.
			screenpostion.z = 0;


			GameObject go = NGUITools.AddChild(measureContainer, Resources.Load(textPrefab) as GameObject);
			go.GetComponent<UILabel>().text = ms.text;

			go.transform.position = screenpostion;

			go.transform.rotation = ms.rotation;

			NGUITools.SetActive(go.gameObject, true);


			nguitms.Add(go);
		}



	}
	#endregion
	
	#region 面积测量

	public void ShowSimpleText(Vector3 pos, string str)
	{

		




		// Unlike SetText, pos keeps its own z and the label gets no rotation.
		Vector3 screenpostion = camera.WorldToScreenPoint(pos);

		screenpostion = measureContainer.transform.root.GetComponentInChildren<Camera>().ScreenToWorldPoint(screenpostion);
		
		screenpostion.z = 0;

		GameObject go = NGUITools.AddChild(measureContainer, Resources.Load(textPrefab) as GameObject);
		// Appends the square metre unit, so "12.5" is shown as "12.5平方米".
		go.GetComponent<UILabel>().text = str + "平方米";


		go.transform.position = screenpostion;

		NGUITools.SetActive(go.gameObject, true);

		nguitms.Add(go);


	}

	#endregion

}
