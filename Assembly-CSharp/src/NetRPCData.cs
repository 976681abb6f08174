/*
 * RoleInitState keeps a saved position and yaw for each room, identified by room name, creation
 * time and creator. NetRPCData receives the master's animation data by RPC. Create returns the
 * existing entry for the same three strings, or appends a new one at zero position and angle,
 * which the spawn code treats as unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleInitState
{
    public string roomMd5;
    public string roomName;
    public string createTime;
    public string creator;
    public Vector3 position;
    public float rotationAngle;

    public static void Save(List<RoleInitState> rss, Vector3 position, Quaternion rotation)
    { }
    public static RoleInitState Find(List<RoleInitState> rss, string roomName, string createTime, string creator)
    {
        foreach (RoleInitState rs in rss)
        {
            if (rs.roomName == roomName
                && rs.createTime == createTime
                && rs.creator == creator)
            {
                return rs;
            }
        
        }
        return null;    
    }
    public static RoleInitState Create(List<RoleInitState> rss, string roomName, string createTime, string creator)
    {
        RoleInitState rs = Find(rss, roomName, createTime, creator);
        if (rs != null) return rs;

        rs = new RoleInitState();
        rs.roomName = roomName;
        rs.createTime = createTime;
        rs.creator = creator;
        rs.position = Vector3.zero; rs.rotationAngle = 0;
        rss.Add(rs);
        return rs;
    }
}

public class NetRPCData : MonoBehaviour
{
    [RPC]
	void AnimtionObjectIds(Dictionary<string, string> datas)
	{
        // Each pair is logged, then the whole dictionary goes to
        // CameraViewController.SetNetAnimation.
        foreach (KeyValuePair<string, string> data in datas)
        {
           Debug.LogError("===========OK"+data.Key + "," + data.Value);
           
        }
        CameraViewController cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        cvc.SetNetAnimation(datas);
	}
}
