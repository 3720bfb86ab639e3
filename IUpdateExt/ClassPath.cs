/*
 * Holds the status texts shown by the update window and the file and server locations the updater
 * uses. The locations are static fields set when the class is first used. Local files live under
 * an application-data subfolder, while the server and version-list addresses come from
 * appSettings.
 */
using System;
using System.Configuration;
using System.IO;

namespace IUpdateExt
{
    /// <summary>
    /// 本地路径变量和请求地址路径变量类
    /// </summary>
    public class ClassPath
    {
        /// <summary>
        /// WinUpdate's button handlers compare the displayed message against these exact strings,
        /// so editing one here changes which branch a click takes.
        /// </summary>
        public const string errormessage = "网络状态不好或远程服务器忙，请稍候再试！";
        public const string needmessage = "幼师助手有重要更新，请升级！";
        public const string newestmessage = "幼师助手已经是最新版！";
        public const string updatemessage = "检测幼师助手有新版本，是否更新?";
        public const string isupdating = "正在下载更新文件......";
        public const string isinstalling = "下载已完成，正在安装更新文件......";
        public const string isinstallok = "安装成功，请点击重启幼师助手！";
        public const string isneedok = "重启软件";


        /// <summary>
        /// Prefers DServerLanAddress when an App.config file sits in the base directory. It falls
        /// back to DServerAddress otherwise, or when the read throws. A missing key yields null
        /// rather than an exception, so an absent LAN key returns null and not the fallback.
        /// </summary>
        public static string GetDServerAppKey()
        {
            if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "App.config"))
            {
                try
                {
                    return ConfigurationManager.AppSettings["DServerLanAddress"];
                }
                catch
                {
                    return ConfigurationManager.AppSettings["DServerAddress"];
                }
            }
            else
            {
                return ConfigurationManager.AppSettings["DServerAddress"];
            }
        }

        /// <summary>
        /// Static fields are initialised in textual order, so localpath, tempdir and inipath all
        /// see datapath already set.
        /// </summary>
        public static string datapath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "alriZo");
        public static string localpath = Path.Combine(datapath, "update.xml");

        /// <summary>
        /// Null when the key is absent from appSettings.
        /// </summary>
        public static string serverpath = ConfigurationManager.AppSettings["UpdateServerPath"];
        public static string versionlist = ConfigurationManager.AppSettings["VersionListPath"];

        public static string basedir = AppDomain.CurrentDomain.BaseDirectory;
        public static string tempdir = Path.Combine(datapath, "temp");
        public static string appname = "alriZo";
        public static string inipath = Path.Combine(datapath, "dXBkYXRlLmluaQ==");
    }
}
