/*
 * A flat category record linked to its parent by parentId. Find filters by level and parent, and
 * GetTextList turns the matches into display names.
 */
using System.Collections.Generic;

public class ClassListData
{
	public string name;
	public string level;
	public string parentId;
	public string id;
	
	/// <summary>
	/// Empty level or parentId means that field is not filtered, e.g. Find(list, "1", string.Empty)
	/// returns every level-1 entry; a null list gives null.
	/// </summary>
	public static List<ClassListData> Find(List<ClassListData> datas, string level, string parentId)
	{
		if(datas == null)
		{
			return null;
		}
		
		List<ClassListData> result = new List<ClassListData>();
		foreach(ClassListData data in datas)
		{
			bool isInert = true;
			
			if(level != string.Empty)
			{
				isInert &= data.level == level;
			}
			
			if(parentId != string.Empty)
			{
				isInert &= data.parentId == parentId;
			}
			
			if(isInert)
			{
				result.Add(data);
			}
		}
	
		return result;
	}
	
	public static List<string> GetTextList(List<ClassListData> datas)
	{
		List<string> result = new List<string>();
		foreach(ClassListData data in datas)
		{
			result.Add(data.name);
		}
		
		return result;
	}
}
