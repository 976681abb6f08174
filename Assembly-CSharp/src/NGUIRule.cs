/*
 * Resizes the ruler sprite's width to the float received through OnScale, keeping its height from
 * Awake.
 */
using UnityEngine;


public class NGUIRule : MonoBehaviour
{
	private UISprite rule;
	private Bounds bounds;
	
	void Awake()
	{
		rule = GetComponentInChildren<UISprite>();
		bounds = rule.CalculateBounds();
	}
	
	void OnScale(object obj)
	{
		float ruleValue = (float)obj;
		int width = (int)ruleValue;
		rule.SetDimensions(width,(int)bounds.size.y);
	}
}
