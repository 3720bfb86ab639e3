/*
 * Reads and writes the AutoUpdate flag in the INI file at ClassPath.inipath through the Windows
 * profile-string API. IsAutoUpdate stores the result in the static IsAuto, which ClassTemp reads
 * to decide whether to show dialogs.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace IUpdateExt.Common
{
    public class Base_INI
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
        string key, string value, string filepath);
        [DllImport("kernel32")]

        private static extern int GetPrivateProfileString(string section,
        string key, string def, StringBuilder sbuilder, int size,
        string filepath);
        public static bool IsAutoUpdate()
        {
            IsAuto = ReadIni() == "1";
            return IsAuto;
        }

        /// <summary>
        /// Stays false until IsAutoUpdate has run.
        /// </summary>
        public static bool IsAuto = false;

        /// <summary>
        /// Only ever writes "1", under section "name" and key "AutoUpdate".
        /// </summary>
        public static void WriteIni()
        {
            string section = "name";
            string key = "AutoUpdate";
            string value = "1";
            string filepath = ClassPath.inipath;
            WritePrivateProfileString(section, key, value, filepath);
        }

        /// <summary>
        /// Returns "0" when the file or the key is missing, because "0" is the default passed in.
        /// Longer values are cut to fit the 255-character buffer.
        /// </summary>
        public static string ReadIni()
        {
            if (File.Exists(ClassPath.inipath))
            {
                var sbuilder = new StringBuilder(255);
                string section = "name";
                string key = "AutoUpdate";
                string filepath = ClassPath.inipath;
                GetPrivateProfileString(section, key, "0", sbuilder, 255, filepath);
                return sbuilder.ToString();
            }
            else
                return "0";
        }
    }
}
