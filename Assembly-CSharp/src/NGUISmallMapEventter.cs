/*
 * Turns a click on the minimap into a 0–1 position inside the map's bounds and passes it to
 * SmallMapController.Move. The bounds are measured once in Start, relative to the UI root.
 */
using UnityEngine;

/// <summary>
/// 小地图交互
/// 鼠标点击值，小地图相机的区域联系
/// </summary>
public class NGUISmallMapEventter : MonoBehaviour
{
	/// <summary>
	/// 小地图相机
	/// </summary>
	public Camera camera;

	SmallMapController smController;

	/// <summary>
	/// 小地图的Bounds
	/// </summary>
	Bounds mapBounds;

	void Start()
	{
		smController = (SmallMapController)FindObjectOfType(typeof(SmallMapController));

		UITexture uiImg = transform.GetComponentInChildren<UITexture>();

		mapBounds = uiImg.CalculateBounds(transform.root);

		Debug.Log(smController);
	}

	/// <summary>
	/// 点击监听
	/// </summary>
	public void OnClick()
	{
		Vector2 mousePos = UICamera.lastTouchPosition;

		// Moves the origin from the bottom-left corner to the centre of the screen, so the
		// position can be compared with the bounds measured from the root.
		mousePos.x -= Screen.width / 2f;
		mousePos.y -= Screen.height / 2f;

		if (IsContainsInMap(mapBounds, mousePos))
		{
			Vector3 v = NormalPos(mapBounds, mousePos);
			smController.Move(v);
		}
	}

	/// <summary>
	/// 是否在Map区域中
	/// </summary>
	/// <param name="bounds"></param>
	/// <param name="p"></param>
	/// <returns></returns>
	bool IsContainsInMap(Bounds bounds, Vector3 p)
	{
		if (mapBounds.Contains(p))
		{
			// Inside the box, the point must also lie within half the box width of its centre.
			// With extents (100, 50), a corner offset of (100, 50) is about 111.8 away from the
			// centre and is rejected.
			float distance = Vector3.Distance(p, bounds.center);

			if (distance > bounds.extents.x)
				return false;

			return true;
		}

		return false;
	}

	/// <summary>
	/// 规范化顶点
	/// 把鼠标位置转换为对应SmallCamera的坐标
	/// </summary>
	/// <param name="bounds"></param>
	/// <param name="p"></param>
	/// <returns></returns>
	Vector3 NormalPos(Bounds bounds, Vector3 p)
	{
		// Bounds min (-100, -50) with extents (100, 50) and click (0, 0) gives (100, 50) / (200,
		// 100) = (0.5, 0.5).
		Vector3 result = p - bounds.min;
		result.x /= bounds.extents.x * 2;
		result.y /= bounds.extents.y * 2;
		return result;
	}
}
