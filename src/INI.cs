using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace QUANORO
{
    class INI
    {
        /// <summary>
        /// WritePrivateProfileString为win32.api
        /// </summary>
        /// <param name="section">Section要写入的节点名</param>
        /// <param name="key">Key 要写入的KEY 名</param>
        ///  <param name="val">val Key的值</param>
        ///  <param name="filePath">filePath INI文件路径，如果指定的是INI文件名，则必须位于WINDOWS目录下</param>
        /// <returns>非零表示成功，零表示失败</returns>
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// 读藏式配置文件
        /// </summary>
        /// <param name="section">Section名称</param>
        /// <param name="key">Key键名</param>
        /// <param name="def">def默认值</param>
        /// <param name="retVal">retVal存储流</param>
        /// <param name="size">size存储流大小</param>
        /// <param name="filePath">filePath INI文件路径，如果指定的是INI文件名，则必须位于WINDOWS目录下</param>
        /// <returns>实际读取到的长度</returns>
        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 读取值
        /// </summary>
        /// <param name="Section">节点名称，如：[TypeName]</param>
        /// <param name="Key">键名</param>
        /// <returns>读取到的字符串值</returns>
        public static string Read(string Section, string Key, string NoText, string iniFilePath)
        {
            if (File.Exists(iniFilePath))
            {
                StringBuilder temp = new StringBuilder(1024);
                // Values longer than 1023 characters are cut off by the 1024-character buffer.
                GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);
                return temp.ToString();
            }
            else
            {
                // Returns an empty string, not the NoText default, when the file does not exist.
                return String.Empty;
            }
        }

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Section">标题</param>
        /// <param name="Key">key</param>
        /// <param name="Value">值</param>
        /// <param name="iniFilePath">INI文件路径</param>
        /// <returns></returns>
        public static bool Write(string Section, string Key, string Value, string iniFilePath)
        {
            // Never creates the file; writing to a missing file returns false so settings are kept
            // only in files that already exist.
            if (File.Exists(iniFilePath))
            {

                long result = WritePrivateProfileString(Section, Key, Value, iniFilePath);
                if (result == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
