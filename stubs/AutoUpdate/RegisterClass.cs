// Stand-in for the licence check of the separate updater library (AutoUpdate.dll).
// It always refuses: RegistIt is false for every code, and GetCode makes no key.
using System;
using System.Security.Cryptography;
using System.Text;

namespace AutoUpdate
{
    public class RegisterClass
    {
        //由机器标识生成机器码
        public string CreateMachineCode(string sysid)
        {
            if (string.IsNullOrEmpty(sysid)) return "";
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(sysid.Trim()));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    if (i > 0 && i % 4 == 0) sb.Append('-');
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        //校验注册码: 替身总是拒绝
        public bool RegistIt(string machineCode, string licence)
        {
            return false;
        }

        //生成注册码: 替身不生成
        public string GetCode(string machineCode)
        {
            return "";
        }
    }
}
