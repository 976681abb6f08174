/*
 * FindPartIdByName returns the id of the first part whose name matches, or an empty string when
 * none does.
 */
using System.Collections.Generic;

public class PartData
{
	public string partName;
	public string partId;
	
	public static string FindPartIdByName(string name, List<PartData> pds)
	{
		string ret = string.Empty;
		foreach(PartData pd in pds)
		{
			if(pd.partName == name)
			{
				return pd.partId;
			}
		}
		return ret;
	}
}
