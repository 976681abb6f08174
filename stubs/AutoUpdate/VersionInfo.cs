// Small working replacement of the updater library (AutoUpdate): one version record from the server's
// diy3d_queryClientVersion reply, and the command line that hands a main update to Update.exe.
using System;

namespace AutoUpdate
{
    public class VersionInfo
    {
        public string version;      //版本
        public string verDesc;      //版本描述
        public string updFlag;      //是否强制升级 1是，0否
        public string updDesc;      //升级提示
        public string url;          //升级包地址
        public string md5;          //升级包md5值
        public string updTime;      //升级时间 yyMMddhhmmss
        public string type;         //1 主程序，2 升级程序
        public DateTime time;

        //Update.exe 的启动参数: -url<升级包地址> -time<升级时间>
        public string CreateParam()
        {
            return "-url" + url + " -time" + updTime;
        }
    }
}
