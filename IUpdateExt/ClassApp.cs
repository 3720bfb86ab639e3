using System;
using System.Diagnostics;
using System.IO;
using IUpdateExt.Common;

namespace IUpdateExt
{
    /// <summary>
    /// 升级完成后记录版本并重启幼师助手
    /// </summary>
    public class ClassApp
    {
        Base_Xml base_xml = new Base_Xml();

        /// <summary>
        /// 把本地 update.xml 中已安装的版本号写入程序目录下的 Vers.txt
        /// </summary>
        public void SaveVerion()
        {
            try
            {
                string _strVersion = base_xml.XmlGetNodeInnerText(base_xml.XmlGetNode(ClassPath.localpath, "version"));
                File.WriteAllText(Path.Combine(ClassPath.basedir, "Vers.txt"), _strVersion + Environment.NewLine);
            }
            catch (Exception e)
            {
                SystemEx.SsysSave(e);
            }
        }

        /// <summary>
        /// 记录版本，启动幼师助手并退出升级程序
        /// </summary>
        /// <param name="varstrPath">幼师助手程序路径</param>
        public void StartProcess(string varstrPath)
        {
            try
            {
                SaveVerion();
                Process.Start(varstrPath);
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                SystemEx.SsysSave(e);
            }
        }
    }
}
