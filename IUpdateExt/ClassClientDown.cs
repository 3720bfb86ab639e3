using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using IUpdateExt.Common;

namespace IUpdateExt
{
    /// <summary>
    /// 在后台线程下载升级包并安装到程序目录
    /// </summary>
    public class ClassClientDown
    {
        public delegate void RefreshProgress(int value, int max);
        public delegate void RefressMessage(string message);
        public delegate void RefreshContent(string content);

        /// <summary>
        /// 下载进度
        /// </summary>
        public RefreshProgress refreshprogress;
        /// <summary>
        /// 提示信息
        /// </summary>
        public RefressMessage refreshmessage;
        /// <summary>
        /// 按钮文字
        /// </summary>
        public RefreshContent refreshcontent;

        /// <summary>
        /// 升级程序自身的升级包：运行中的升级程序不能覆盖自己，
        /// 该包留在临时目录，由幼师助手启动时解压（Class_UpVer.CUpdateVer）
        /// </summary>
        const string selfname = "iupdate";

        ClassCompare clsCompare = new ClassCompare();
        Base_Xml base_xml = new Base_Xml();

        /// <summary>
        /// 开始升级
        /// </summary>
        public void ClientStartUpdate()
        {
            Thread thread = new Thread(new ThreadStart(StartUpdate));
            thread.IsBackground = true;
            thread.Start();
        }

        private void StartUpdate()
        {
            try
            {
                refreshmessage(ClassPath.isupdating);
                ClassTemp.DirectoryCreate();
                List<string> _listZip = new List<string>();
                foreach (ServerVersion sv in clsCompare.UpdateListFile())
                {
                    using (FileStream fs = ClassTemp.FileCreate(sv))
                    {
                        if (fs == null)
                            continue;
                        DownFile(PackageUrl(sv), fs);
                        if (sv.Name != selfname)
                            _listZip.Add(fs.Name);
                    }
                }

                refreshmessage(ClassPath.isinstalling);
                CloseApp();
                foreach (string zip in _listZip)
                    InstallZip(zip);
                string _strVersion = base_xml.XmlGetNodeInnerText(base_xml.XmlGetNode(ClassPath.serverpath, "version"));
                string _strDescription = base_xml.XmlGetNodeInnerText(base_xml.XmlGetNode(ClassPath.serverpath, "description"));
                clsCompare.SaveNewVersion(_strVersion, _strDescription);

                refreshmessage(ClassPath.isinstallok);
                refreshcontent(ClassPath.isneedok);
            }
            catch (Exception e)
            {
                SystemEx.SsysSave(e);
                refreshmessage(ClassPath.errormessage);
            }
        }

        /// <summary>
        /// 升级包地址：VersionList.xml 为本地版本指定的地址，没有时用升级服务器地址
        /// </summary>
        private string PackageUrl(ServerVersion varServerVersion)
        {
            string _strBase = clsCompare.UpdatePath();
            if (string.IsNullOrEmpty(_strBase))
                _strBase = ClassPath.GetDServerAppKey();
            return _strBase.TrimEnd('/') + "/" + varServerVersion.Url.TrimStart('/');
        }

        /// <summary>
        /// 下载文件并报告进度
        /// </summary>
        private void DownFile(string varstrUrl, FileStream varFileStream)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(varstrUrl);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                int _iMax = (int)response.ContentLength;
                int _iValue = 0;
                byte[] buffer = new byte[8192];
                int _iRead;
                while ((_iRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    varFileStream.Write(buffer, 0, _iRead);
                    _iValue += _iRead;
                    refreshprogress(_iValue, _iMax);
                }
            }
        }

        /// <summary>
        /// 结束正在运行的幼师助手，使其文件可以被替换
        /// </summary>
        private void CloseApp()
        {
            foreach (Process process in Process.GetProcessesByName(ClassPath.appname))
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// 把升级包解压到程序目录，覆盖原有文件
        /// </summary>
        private void InstallZip(string varstrZip)
        {
            using (ZipArchive archive = ZipFile.OpenRead(varstrZip))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string _strPath = Path.Combine(ClassPath.basedir, entry.FullName);
                    if (entry.Name == "")
                    {
                        Directory.CreateDirectory(_strPath);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(_strPath));
                    entry.ExtractToFile(_strPath, true);
                }
            }
        }
    }
}
