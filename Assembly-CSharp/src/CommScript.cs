/*
 * Bridges the hosting web page and the scene: text commands arriving through UnityFun are parsed
 * into key/value lists and forwarded through sendManager, while SendData pushes a string out to
 * the page and also raises ModifyEvent or CeilingTilingEvent for two exact message strings.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class CommScript : MonoBehaviour {

	#region Variable Region
	public delegate void ModifyEventHandler(object sender, string info);
	public event ModifyEventHandler ModifyEvent;
    public delegate void CeilingTilingEventHandler(object sender, string info);
    public event CeilingTilingEventHandler CeilingTilingEvent;

	public SignalSends sendManager;
    private int loadedLevel = 0;

    private string info = "ABCDE";

	#endregion

	#region Function Region

	#region Event Function Region

	protected virtual void OnModifyEvent(string info)
	{
		if (ModifyEvent != null)
		{
			ModifyEvent(this, info);
		}
	}

    protected virtual void OnCeilingTilingEvent(string info)
    {
        if (CeilingTilingEvent != null)
        {
            CeilingTilingEvent(this, info);
        }
    }

	#endregion

	public void UnityFun(object obj)
	{
		UnityFun(obj.ToString());
	}

	/// <summary>
	/// Ignored while Database.state.busy is set. Forwarded only when the parsed text has a
	/// "command" key with exactly one value; that value, upper-cased, becomes the action of
	/// sendManager.receives[0], so receives must hold at least one entry.
	/// </summary>
	public void UnityFun(string str)
	{
		if (Database.state.busy)
		{
			return;
		}

		Dictionary<string, List<string>> rd = Utility.ParseKeyValueRegex(str);
		string key = Database.commandSign;
		if (rd.ContainsKey(key) && rd[key] != null && rd[key].Count == 1)
		{
			sendManager.receives[0].action = rd[key][0].ToUpper();
			sendManager.SendSigna(this, rd);
		}
	}
	
	public void SendData(string info)
	{
		Application.ExternalCall("unityExternal", info);
		TriggerEvent(info);
    }

    public void SendData(object info)
    {
        SendData(info.ToString());
    }

    private void TriggerEvent(string info)
    {
        if (info == "CompleteHomeCreate")
        {
            OnModifyEvent(info);
        }
        else if (info == "Ceiling_Tiling_Success_Batch")
        {
            OnCeilingTilingEvent(info);
        }
    }
    #endregion
}
