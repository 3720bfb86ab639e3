/*
 * Client self-update support built on static paths. The paths are computed once, when the class is
 * first used. CUpdateVer first makes sure a local update.xml exists, writing one with the running
 * executable's version if needed. It then extracts iupdate.zip from the data temp folder over the
 * program directory. CheckUpdateClient compares the version element of the server descriptor with
 * the local one. NeedU compares their need elements. DeCompressiZip extracts an archive entry by
 * entry, keeps entries inside the target folder, and re-encrypts .alrizo files under the current
 * user's key. Most failures are swallowed and surface as a false return, a fallback version, or
 * the sentinel string "unkowned".
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

using System;
using System.Windows;
using System.Diagnostics;
using System.Collections.Generic;
using System.Security.Cryptography;

using alriZo.Model;
using alriZo.Common;
using alriZo.Base;
using ICSharpCode.SharpZipLib.Zip;
using alriZo.Common.Security;
using alriZo.Common.FilesInfo;


namespace alriZo.ViewModel
{
    /// <summary>
    /// 更新下载数据类
    /// </summary>
    public class Class_UpVer
    {
        /// <summary>
        /// AppDomain.BaseDirectory normally ends with a separator. DoZipUpdate removes that last
        /// character before using the path as the extraction target.
        /// </summary>
        static string strbasedir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Archive that CUpdateVer extracts. It is built from Paths.DataFolder, whereas
        /// strupdatepath and strtemppath use Settings.Current.DataFolder.
        /// </summary>
        static string strpath = Path.Combine(Paths.DataFolder, @"temp") + @"\iupdate.zip";
       
        /// <summary>
        /// 升级文件存放的地址
        /// </summary>
        static string strupdatepath = Path.Combine(alriZo.Common.BaseInfo.Settings.Current.DataFolder, "update.xml");
        static string strtemppath = Path.Combine(alriZo.Common.BaseInfo.Settings.Current.DataFolder, "temp");

        /// <summary>
        /// 读取服务器的地址
        /// </summary>
        static string serverpath = System.Configuration.ConfigurationManager.AppSettings["UpdateServerPath"];

        public static bool isclosestate = true;
        /// <summary>
        /// 检查资源是否存在
        /// </summary>
        /// <param name="varstrPath"></param>
        /// <returns></returns>
        static bool CheckIsExisted(string varstrPath)
        {
            return BaseIO.IsExistFile(varstrPath);
        }

        /// <summary>
        /// 清空文件夹下的所有文件
        /// </summary>
        static void ClearDir()
        {
            // Any exception, including a missing temp folder, is swallowed. A failure partway
            // stops the loop and leaves the remaining files in place.
            try
            {
                string[] strfiles = Directory.GetFiles(strtemppath);
                if (strfiles.Length > 0)
                {
                    foreach (string strfile in strfiles)
                    {
                        BaseIO.DeleteFile(strfile);
                    }
                }
            }
            catch
            { }
        }

         static void DoZipUpdate(string varstrPath)
        {
            // CUpdateVer passes strpath, so this existence check and the extraction below concern
            // the same archive. A missing archive returns quietly.
            if (!CheckIsExisted(varstrPath)) return;
            try
            {
                alriZo.Common.FilesInfo.ZipInfo.DeCompressionZip(strpath, strbasedir.Substring(0, strbasedir.Length - 1));
               
            }
            catch (Exception ex)
            {
                // Extraction errors are recorded under code CU001 and not rethrown, so CUpdateVer
                // cannot tell success from failure.
                alriZo.Common.Security.Class_Exception.SaveException("CU001", 0, System.DateTime.Now, ex.Message.ToString());
                return;
            }
        }
        /// <summary>
        /// 升级处理
        /// </summary>
        /// <param name="varstrdir"></param>
        static void DelUpdateFile(string varstrdir)
        {
            // Unlike ClearDir, this has no try/catch. A missing folder or a failed delete throws
            // to the caller.
            string[] strfiles = Directory.GetFiles(varstrdir);
            if (strfiles.Length > 0)
            {
                foreach (string strfile in strfiles)
                {
                    BaseIO.DeleteFile(strfile);
                }
            }
        }
        
        /// <summary>
        /// 创建文件
        /// </summary>
        static void CreateSystemFile()
        {
            // Writes only when update.xml is absent, so an existing file is left as it is. The
            // default document records the current alriZo.exe FileVersion as both version and
            // lastversion, with need set to "0".
            if (!BaseIO.IsExistFile(strupdatepath))
            {
                //创建并写入配置
                BaseIO.CreateFile(strupdatepath);
                /**写入的数据*/
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "alriZo.exe");
                XDocument xml = new XDocument(
                                              new XDeclaration("1.0", "utf-8", null),
                                              new XElement("Alrizo",
                                                  new XElement("version", fvi.FileVersion),
                                                  new XElement("description", "alrizo"),
                                                  new XElement("need", "0"),
                                                  new XElement("filelist",
                                                      new XElement("file", new XAttribute("name", "alrizo"), new XAttribute("url", "/alrizo.zip"), new XAttribute("lastversion", fvi.FileVersion)),
                                                      new XElement("file", new XAttribute("name", "iupdate"), new XAttribute("url", "/iupdate.zip"), new XAttribute("lastversion", fvi.FileVersion))
                                                      )
                                              )
                                             );
                //保存在用户目录下
                xml.Save(strupdatepath);
            }

        }

        /// <summary>
        /// 获取当前版本信息
        /// </summary>
        /// <param name="strAppPath"></param>
        /// <returns></returns>
        public string GetFileInfo(string strAppPath)
        {
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(strAppPath);
            return fvi.FileVersion.ToString();
        }

        /// <summary>
        /// 任意集合的长度是否大于0，如果大于0，则返回true
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool CheckLength<T>(List<T> list)
        {
            // An empty list returns false. A null list throws when Count is read.
            if (list.Count <= 0) return false;
            return true;
        }

        /// <summary>
        /// 更新客户端
        /// </summary>
        public static void CUpdateVer()
        {
            //写入下载文件
            CreateSystemFile();
            //解压升级程序留在临时目录的升级包
            DoZipUpdate(strpath);
        }

        /// <summary>
        /// 读取本地版本信息
        /// </summary>
        /// <returns></returns>
        public static string ReadLocalVersion()
        {
            // Load sits outside the try, so a malformed update.xml throws to the caller. A missing
            // version node makes xnode null, and the resulting exception falls back to the
            // executable's FileVersion.
            if (BaseIO.IsExistFile(strupdatepath))
            {
                XmlDocument xd = new XmlDocument();
                xd.Load(strupdatepath);

                XmlNode xnode = null;
                try
                {
                    xnode = xd.SelectSingleNode("Alrizo/version");
                    return xnode.InnerText.Trim();
                }
                catch
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "alriZo.exe");
                    return fvi.FileVersion.ToString();
                }
            }
            else
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "alriZo.exe");
                return fvi.FileVersion.ToString();
            }
        }
        public static bool NeedU()
        {
            // Returns true only when the server's need value can be read and differs from the
            // local one. If the local file is unreadable it yields "unkowned", which also counts
            // as different. Example: server "1" with local "0" gives true. An unreachable server
            // gives false. The server document is loaded twice per call.
            string strX = Xvalue(serverpath);
            if (strX != "unkowned")
            {
                return Xvalue(strupdatepath) != Xvalue(serverpath);
            }
            return false;
        }
        public static string Xvalue(string varstrpath)
        {
            XmlDocument xd = new XmlDocument();
            // With no resolver, external DTDs and entities referenced inside the document are not
            // resolved while it loads.
            xd.XmlResolver = null;
            try
            {
                xd.Load(varstrpath);
                XmlNode xnode = xd.SelectSingleNode(@"Alrizo/need");
                if (xnode != null)
                {
                    return xnode.InnerText;
                }
                else
                {
                    // A missing need node and any load or parse error both map to "unkowned", so
                    // callers cannot tell these cases apart.
                    return "unkowned";
                }
            }
            catch
            {
                return "unkowned";
            }
        }
        /// <summary>
        /// 读取线上版本信息
        /// </summary>
        /// <returns></returns>
        static string ReadServerVersion()
        {
            string verStr = "";

            //建立文档对象
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;

            try
            {
                //加载XML文档
                xd.Load(serverpath);

                XmlNode xnodeVersion = null;
                //选择节点
                xnodeVersion = xd.SelectSingleNode("Alrizo/version");

                if (xnodeVersion != null)
                {
                    verStr = xnodeVersion.InnerText.Trim();
                }
                else
                {
                    verStr = "unkowned";
                }
                //获取
                XmlNode xnode = null;
                xnode = xd.SelectSingleNode("Alrizo/description");
                if (xnode != null)
                {
                    string description = "";
                    description = xnode.InnerText.Trim();
                }
            }
            catch
            {
                // Any load or parse failure gives "unkowned". CheckUpdateClient treats that value
                // as "no update".
                verStr = "unkowned";
            }
            return verStr;
        }

        /// <summary>
        /// 判断客户端是否需要更新
        /// </summary>
        /// <returns></returns>
        public static bool CheckUpdateClient()
        {
            string serverVer = ReadServerVersion();
            if (serverVer != "unkowned")
            {
                return ((serverVer != ReadLocalVersion()));
            }
            return false;
        }

        /// <summary>
        /// 判断路径是否位于指定文件夹之内
        /// </summary>
        /// <param name="folder">文件夹</param>
        /// <param name="path">路径</param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder means the current directory. GetFullPath resolves ".." segments, so
            // an entry named "../x" is judged by where it really lands.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : folder);
            // The trailing separator stops a sibling folder with a longer name from matching.
            // Example: root "C:\app\" does not prefix "C:\app2\f.txt", but "C:\app" would.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 解压Zip包(不支持解压iyours加密文件)
            /// </summary>
            /// <param name="_depositPath">的地址</param>
            /// <param name="_floderPath">地址</param>
            /// <returns></returns>
        public static bool DeCompressiZip(string _depositPath, string _floderPath)
        {
            bool Result = true;
            FileStream streamWriter = null;
            try
            {
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(_depositPath)))
                {
                    // Only the first entry is checked for encryption. An archive with no entries
                    // leaves theEntry null here, which ends in the catch block and a false result.
                    ZipEntry theEntry = s.GetNextEntry();//加密的压缩包不支持解压
                    if (theEntry.IsCrypted)
                        return false;
                    while (theEntry != null)
                    {
                        // Directory entries and entries that resolve outside _floderPath are not
                        // written. GetNextEntry then moves past their data.
                        if (theEntry.IsFile && IsInsideFolder(_floderPath, Path.Combine(_floderPath, theEntry.Name)))
                        {
                            string strFileName = theEntry.Name;

                            if (strFileName.Contains("\\"))
                                strFileName = strFileName.Replace('\\', '/');

                            // Example: "a/b/c.txt" splits into a, b, c.txt. The loop creates
                            // _floderPath\a and then _floderPath\a\b, rebuilding each path from
                            // _floderPath on every pass.
                            String[] folders = strFileName.Split('/');
                            if (folders.Length > 1)
                            {
                                for (int i = 0; i < folders.Length - 1; i++)
                                {
                                    String folderPath = _floderPath;
                                    for (int j = 0; j < i; j++)
                                    {
                                        folderPath = Path.Combine(folderPath, folders[j]);
                                    }
                                    folderPath = Path.Combine(folderPath, folders[i]);
                                    if (!Directory.Exists(folderPath))
                                        Directory.CreateDirectory(folderPath);
                                }
                            }

                            if (File.Exists(Path.Combine(_floderPath, theEntry.Name)))
                            {
                                File.Delete(Path.Combine(_floderPath, theEntry.Name));
                            }

                            streamWriter = new System.IO.FileStream(Path.Combine(_floderPath, theEntry.Name), FileMode.Create);
                            int size;
                            byte[] data = new byte[1024];
                            // Copies in 1024-byte chunks. Read returning 0 marks the end of the
                            // current entry, not the end of the archive.
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    streamWriter.Flush();
                                    streamWriter.Close();


                                    //如果是iyours文件 解密
                                    string strEncryptedFile = Path.Combine(_floderPath, theEntry.Name);
                                    // After the file is closed, files ending in .alrizo (in any
                                    // case) are decrypted to the path from
                                    // ZipFolder.GetFileFullPath, and the extracted original is
                                    // deleted. The decrypted data is then encrypted again under
                                    // Class_User.UserKey as the returned path plus ".alrizo", and
                                    // the decrypted file is deleted.
                                    if (Path.GetExtension(strEncryptedFile).ToLower() == ".alrizo")
                                    {
                                        //压缩包文件路径
                                        string strZipPath = ZipFolder.GetFileFullPath(strEncryptedFile);

                                        //解密
                                        string zipTempFile = EncrytionFile.DecryptFile(strEncryptedFile, strZipPath, @"DECRYPT_KEY_PLACEHOLDER");

                                        File.Delete(strEncryptedFile);

                                        //写入新文件
                                        EncrytionFile.EncryptFile(zipTempFile, zipTempFile + ".alrizo", alriZo.Model.Class_User.UserKey);
                                        File.Delete(zipTempFile);
                                    } 
                                    // Leaves only the read loop. Extraction continues with the
                                    // next entry.
                                    break;
                                }

                            }
                        }
                        theEntry = s.GetNextEntry();
                    }
                }
            }
            catch (Exception er)
            {
                // Closes a writer left open by the failure, logs the full exception under code
                // DC001 and returns false. Files extracted before the failure remain on disk.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
                Result = false;
                alriZo.Common.Security.Class_Exception.SaveException("DC001", 0, System.DateTime.Now, er.ToString());
            }
            return Result;
        }

    }
}
