/*
 * 当前用户信息 (Database.userInfo). ClientInit creates it and fills the machine and licence codes,
 * the login reply fills userName and jsessionid, and the save and render windows keep the current
 * room and the pending render ids here. Fields, not properties: callers pass curRenderIDs by ref.
 */
using System;
using System.Collections.Generic;

public class UserInfo
{
    public string mCode;                //机器码
    public string sCode;                //注册码
    public string userName;
    public string passworld;            //登录密码
    public string jsessionid;           //服务器会话
    public string validTimeStr;         //授权到期时间
    public string sysTimeStr;           //服务器时间
    public string roomName;
    public string saveFileName;
    public string curSaveRoomId = string.Empty; //当前保存的房间id (the save and render windows test it against string.Empty)
    public string xmlUrl;

    public bool isLogin;
    public bool isSaved;

    public DateTime validTime;
    public DateTime sysTime;

    /// <summary>
    /// 等待结果的渲染id
    /// </summary>
    public List<string> curRenderIDs = new List<string>();

    public SaveFileInfo saveFileInfo;
}
