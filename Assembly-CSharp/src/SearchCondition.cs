/*
 * Holds the filters for one floor-plan search. Numbers use 0 for "no filter" and strings stay
 * empty unless set, so only the chosen filters are sent. The region starts from the defaults in
 * Database.
 */
using UnityEngine;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using LitJson;
using HomeTypeCore;

/// <summary>
/// 户型查找条件
/// </summary>
public class SearchCondition
{
	public int roomType;

	public int roomStyle;

	public int roomSpace;

	public string roomDesign = string.Empty;

	public string furniture = string.Empty;

	public string keyword = string.Empty;

	public string address = string.Empty;

	public string province = string.Empty;

	public string city = string.Empty;

	public string area = string.Empty;

	public SearchCondition()
	{
		// The region starts at the default province and city, so a fresh condition still narrows
		// the search by region.
		province = Database.defaultProvinceId;
		city = Database.defaultCityId;
	}
}
