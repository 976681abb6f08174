/*
 * Fills the about screen at start. It appends the user's codes, valid time, version numbers and
 * server from Database to each label's existing text, so each label's scene text acts as a prefix.
 */
using UnityEngine;


/// <summary>
/// 关于界面控制类
/// </summary>
public class NGUIAboutController : MonoBehaviour 
{
    public UILabel version_main;
    public UILabel version_help;
    public UILabel mCode;
    public UILabel sCode;
    public UILabel validTime;
    public UILabel server;

    private void Start()
    {
        mCode.text += Database.userInfo.mCode;
        sCode.text += Database.userInfo.sCode;

        version_main.text += Database.version_main;
        version_help.text += Database.version_help;
        validTime.text += Database.userInfo.validTimeStr;

        server.text += Database.server;
    }
}
