// iYourServer — 替身服务器（stand-in）
//
// 代替客户端访问的两类服务器（此处无法取得）：
//  1. ASMX 数据服务 alriZo_Service.asmx（SOAP 1.1，document/literal，命名空间 http://tempuri.org/），
//     即 alriZoServers/iYourService/Reference.cs 中代理调用的 User_Login、User_ModifyPassword、
//     Product_GetByProID、Course_GetByUserID、Product_GetNewEdition、ProductDownload_Upload，
//     以及 GET alriZo_Service.asmx 的可达性探测（BaseNet.RemoteAddressLimit：200 text/html）；
//  2. 文件/更新服务器：www/ 下的普通文件（资源包文件、封面与级别图片、update.xml、VersionList.xml、升级包），
//     带 Content-Length，支持 Range: bytes=N- 断点续传（206 + Content-Range）。
// 数据来自自己的数据目录（data/*.xml：用户、节点与课程权限、产品、下载记录），按客户端调用者读取的表和列返回，
// 载荷用 alriZo.Data.ProcessData.CompressDataSet 压缩（与客户端同一格式）。只监听 127.0.0.1。
//
// 启动：mono iYourServer.exe <port> [dataFolder]
//   dataFolder 缺省为程序目录下的 data；文件根目录为程序目录下的 www。
//   服务地址：http://127.0.0.1:<port>/alriZo_Service.asmx，文件根：http://127.0.0.1:<port>/
using System;
using System.IO;
using System.Threading;

namespace iYourServer
{
    /// <summary>
    /// 替身服务器入口
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 启动服务器，直到 Ctrl+C
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono iYourServer.exe <port> [dataFolder]");
                return 2;
            }
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string dataFolder = args.Length > 1 ? args[1] : Path.Combine(baseDir, "data");
            string wwwFolder = Path.Combine(baseDir, "www");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (Server server = new Server(port, dataFolder, wwwFolder))
            {
                server.Start();
                Console.WriteLine("iYourServer listening on {0} (data: {1}, www: {2})", server.Prefix, dataFolder, wwwFolder);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
