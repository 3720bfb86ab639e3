/*
 * Keeps the program's local update record and applies a downloaded update package. CUpdateVer runs
 * the install in three steps: it writes update.xml in the data folder if it is missing, unpacks
 * temp\iupdate.zip over the program's base directory, and then empties the temp folder.
 * CheckUpdateClient compares the server version with the local one, which comes from update.xml
 * or, failing that, from alriZo.exe. NeedU compares the need values of the local and server
 * records. All paths are static fields built once from Paths.DataFolder and the application base
 * directory.
 */
using System;
using System.Collections.Generic;
using alriZo.Base;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml;
using alriZo.Common.Security;
using alriZo.Common;
namespace alriZo.ViewModel
{
    public class ClsUpVer
    {
        /// <summary>
        /// 程序集根目录
        /// </summary>
        static string strbasedir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// 压缩文件包路径
        /// </summary>
        static string strpath = Path.Combine(alriZo.Common.Paths.DataFolder, "temp") + "\\iupdate.zip";
        /// <summary>
        /// 更新信息文件路径
        /// </summary>
        static string strupdatepath = Path.Combine(alriZo.Common.Paths.DataFolder, "update.xml");
        /// <summary>
        /// 临时目录地址
        /// </summary>
        static string strtemppath = Path.Combine(alriZo.Common.Paths.DataFolder, "temp");

        //服务器更新信息路径
        static string serverpath = "";
        /// <summary>
        /// Not read or written anywhere; the import guard is Class_UpVer.isclosestate.
        /// </summary>
        public static bool isclosestate = true;


        public string GetFileInfo(string strAppPath)
        {
            // FileVersion comes from the file's version resource; for a file without one it is
            // null, and the ToString call then throws.
            FileVersionInfo appVersionInfo = FileVersionInfo.GetVersionInfo(strAppPath);
            return appVersionInfo.FileVersion.ToString();
        }
        /// <summary>
        /// 检查是否存在指定的文件
        /// </summary>
        /// <param name="varstrPath"></param>
        /// <returns></returns>
        static bool CheckIsExisted(string varstrPath)
        {
            return BaseIO.IsExistFile(varstrPath);
        }
        /// <summary>
        /// 删除临时文件夹，升级包清除
        /// </summary>
        static void ClearDir()
        {
            // Any failure, such as a missing temp folder, is swallowed so the update run still
            // ends normally; a failure part way leaves the later files in place, and subfolders
            // are never touched.
            try
            {
                string[] allFile = Directory.GetFiles(strtemppath);
                if (allFile.Length > 0)
                {
                    foreach (string file in allFile)
                    {
                        BaseIO.DeleteFile(file);
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 解压升级包
        /// </summary>
        /// <param name="varstrPath"></param>
        static void DoZipUpdate(string varstrPath)
        {
            // With no package present the method returns quietly, and CUpdateVer goes straight on
            // to clearing the temp folder.
            if (!CheckIsExisted(varstrPath))
            {
                return;
            }
            else
            {
                try
                {
                    // This always unpacks strpath, which is the value CUpdateVer passes. The
                    // target drops the last character of the base directory, so "C:\App\" becomes
                    // "C:\App". Extraction failures are logged with code CU001 and do not reach
                    // the caller.
                    alriZo.Common.FilesInfo.ZipInfo.DeCompressionZip(strpath, strbasedir.Substring(0, strbasedir.Length - 1));
                }
                catch (Exception ex)
                {
                    Class_Exception.SaveException("CU001", 0, DateTime.Now, ex.Message.ToString());
                }
            }
        }
        /// <summary>
        /// 删除升级文件
        /// </summary>
        /// <param name="varstrdir">临时目录地址</param>
        static void DelUpdateFile(string varstrdir)
        {
            // Unlike ClearDir this has no catch, so a missing folder raises
            // DirectoryNotFoundException to the caller; only files directly in the folder are
            // removed.
            string[] allFile = Directory.GetFiles(varstrdir);
            if (allFile.Length > 0)
            {
                foreach (string file in allFile)
                {
                    BaseIO.DeleteFile(file);
                }
            }
        }
        /// <summary>
        /// 修改配置文件,升级程序本地版本信息文件update.xml
        /// </summary>
        static void CreateSystemFile()
        {
            // An existing file is kept unchanged; the defaults below are written only when it is
            // missing.
            if (!BaseIO.IsExistFile(strupdatepath))
            {
                BaseIO.CreateFile(strupdatepath);
                FileVersionInfo appVersionInfo =
                FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "alriZo.exe");
                XDeclaration xvmDeclaration = new XDeclaration("1.0", "utf-8", null);
                XDocument xvmDocument = new XDocument(xvmDeclaration, new Object[] { 
                                                                                  new XElement("Alrizo",new Object[]{
                                                                                      new XElement("version",appVersionInfo.FileVersion),
                                                                                      new XElement("description","alrizo"),
                                                                                      new XElement("need","0"),
                                                                                      new XElement("filelist",new Object[]{
                                                                                          new XElement("file",new Object[]{
                                                                                              new XAttribute("name","alrizo"),
                                                                                              new XAttribute("url","/alrizo.zip"),
                                                                                              new XAttribute("lastversion",appVersionInfo.FileVersion)
                                                                                          }),
                                                                                          new XElement("file",new Object[]{
                                                                                              new XAttribute("name","iupdate"),
                                                                                              new XAttribute("url","/iupdate.zip"),
                                                                                              new XAttribute("lastversion",appVersionInfo.FileVersion)
                                                                                          })
                                                                                      })
                                                                                  }),
                                                                              });
                xvmDocument.Save(strupdatepath);
            }
        }
        public bool CheckLength<T>(List<T> list)
        {
            // A null list throws NullReferenceException; an empty list gives false.
            bool isTrue = false;
            if (list.Count > 0)
                isTrue = true;
            return isTrue;
        }

        /// <summary>
        /// The temp folder is cleared only after unpacking, because iupdate.zip lives there and
        /// clearing first would delete it before use.
        /// </summary>
        public static void CUpdateVer()
        {
            //创建用户配置文件
            CreateSystemFile();
            //解压升级包
            DoZipUpdate(strpath);
            //删除临时目录
            ClearDir();
        }
        /// <summary>
        /// 读取本地版本号
        /// </summary>
        /// <returns></returns>
        public string ReadLocalVersion()
        {
            string localVersion;
            // The load sits outside the try, so a malformed update.xml throws to the caller. A
            // loaded file without Alrizo/version makes InnerText throw on null, and the catch then
            // falls back to the exe's file version.
            if (BaseIO.IsExistFile(strupdatepath))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(strupdatepath);
                XmlNode versionNode = null;
                try
                {
                    versionNode = doc.SelectSingleNode("Alrizo/version");
                    localVersion = versionNode.InnerText.Trim();
                    return localVersion;
                }
                catch
                {
                    FileVersionInfo appVersionInfo = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "alriZo.exe");
                    return appVersionInfo.FileVersion.ToString();
                }

            }
            else
            {
                FileVersionInfo appVersionInfo = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "alriZo.exe");
                return appVersionInfo.FileVersion.ToString();
            }
        }

        /// <summary>
        /// The two need values are compared as plain strings, so any difference in either direction
        /// means true. An unreadable server record gives false. An unreadable local record reads as
        /// "unkowned", which differs from any readable server value and so gives true.
        /// </summary>
        public static bool NeedU()
        {
            String st = Xvalue(serverpath);
            if (st != "unkowned")
            {
                if (Xvalue(strupdatepath) != Xvalue(serverpath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text of Alrizo/need, or "unkowned" when loading fails or the node is
        /// absent.
        /// </summary>
        public static string Xvalue(string varstrpath)
        {
            // With XmlResolver set to null, external resources referenced by the loaded document
            // are not fetched.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(varstrpath);
                XmlNode needNode = doc.SelectSingleNode("Alrizo/need");
                if (needNode != null)
                {
                    return needNode.InnerText;
                }
                else
                    return "unkowned";
            }
            catch { return "unkowned"; }
        }

        /// <summary>
        /// 读取服务器更新版本号
        /// </summary>
        private string ReadServerVersion()
        {
            // Returns the trimmed Alrizo/version text; a missing node or any load error yields
            // "unkowned", the marker CheckUpdateClient tests for.
            string serverVersion = "";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(serverpath);
                XmlNode versionNode = null;
                versionNode = doc.SelectSingleNode("Alrizo/version");
                if (versionNode != null)
                {
                    serverVersion = versionNode.InnerText.Trim();
                }
                else
                {
                    serverVersion = "unkowned"; ;//服务器报错，取不到文件，xml文件出错,url地址终止升级过程
                }
                XmlNode description = null;
                description = doc.SelectSingleNode("Alrizo/description");
                if (description != null)
                {
                    string strdescription = "";
                    strdescription = description.InnerText.Trim();
                }
            }
            catch
            {
                return "unkowned";
            }
            return serverVersion;
        }
        /// <summary>
        /// 检查是否有更新服务
        /// </summary>
        /// <returns></returns>
        public bool CheckUpdateClient()
        {
            //取得服务器上的最新版本的应用程序
            String st = ReadServerVersion();
            // The server record is read again for the comparison. Versions are compared as
            // strings, not numbers, so any difference reports an update, including an older server
            // version or "1.0" against "1.0.0". ReadLocalVersion can still throw on a malformed
            // local file.
            if (st != "unkowned")
            {
                if (ReadServerVersion() != ReadLocalVersion())
                    return true;
            }
            return false;
        }


    }
}
