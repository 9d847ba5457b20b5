/*
 * Reads and writes keys in the INI file named by the static CfgFile through the Windows
 * private-profile functions. The one-argument-key overloads use the section "Configuration".
 * CfgFile must be set before any call, because every read and write passes it as the file path.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CYRINO.VS2005AddIns
{
    /// <summary>
    /// INI文件处理类
    /// </summary>
    public class IniHelper
    {
        public static string CfgFile;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);


        private static void IniWritevalue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, CfgFile);
        }

        private static string IniReadvalue(string section, string key)
        {
            StringBuilder sb = new StringBuilder(255);
            // A missing key or section gives the empty default. The 255-character buffer includes
            // the terminating null, so a longer value comes back cut to 254 characters.
            GetPrivateProfileString(section, key, "", sb, 255, CfgFile);
            return sb.ToString();
        }

        public static string Read(string key)
        {
            return IniReadvalue("Configuration", key);
        }
        public static string Read(string section, string key)
        {
            return IniReadvalue(section, key);
        }


        public static void Write(string key, string value)
        {
            IniWritevalue("Configuration", key, value);
        }

        public static void Write(string section, string key, string value)
        {
            IniWritevalue(section, key, value);
        }

    }
}
