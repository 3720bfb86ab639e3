using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using alriZo.Common.Download;
using alriZo.Common.Security;
using alriZo.Model.FilesInfo;
using Xunit;

namespace alriZo.Tests
{
    /// <summary>
    /// The stand-in server (stubs/iYourServer) on a free 127.0.0.1 port, serving its www/ folder, and a
    /// temporary folder for the downloaded files.
    /// </summary>
    public sealed class PackFileServer : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "alriZo-download-" + Guid.NewGuid().ToString("N"));
        public readonly string Www = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www");
        public readonly iYourServer.Server Server;

        public PackFileServer()
        {
            Directory.CreateDirectory(Folder);
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Server = new iYourServer.Server(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), Www);
            Server.Start();
        }

        /// <summary>The pack file root (Class_BGDLManageObject.StrDLRootUrl); ends with "/".</summary>
        public string Root { get { return Server.Prefix; } }

        public void Dispose()
        {
            Server.Stop();
            try { Directory.Delete(Folder, true); } catch { }
        }
    }

    public class DownloadTests
    {
        /// <summary>
        /// One pass of Class_BGDLResourcePackCauseFile.DownLoadStart over a file child with the shared engine
        /// (Class_BGDLManageObject.OPublicDownLoad): open for append, request, response from the bytes on disk,
        /// then one chunk per loop until the total is reached or the pass is stopped after maxChunks (a pause).
        /// Returns true when the child counts as finished.
        /// </summary>
        static bool DownLoadPass(Class_BGPublicDL dl, Class_BGResourceChild child, int maxChunks)
        {
            Stream write = null;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            long have = 0, total = 0;
            try
            {
                Assert.True(dl.CreateFileStream(child.StrFile_Path, ref write, ref have));
                child.LDownLoad_num = have;
                if (!dl.CreateHttpWebRequest(child.StrFile_Url, ref request)) return false;
                if (child.LDownLoad_num != 0) total = child.LDownLoad_Sum;
                if (!dl.CreateHttpWebResponse(child.LDownLoad_num, ref total, request, ref response)) return false;
                child.LDownLoad_Sum = total;
                if (child.LDownLoad_Sum <= child.LDownLoad_num) return true;
                using (Stream read = response.GetResponseStream())
                {
                    for (int chunk = 0; chunk < maxChunks; chunk++)
                    {
                        if (child.LDownLoad_Sum <= child.LDownLoad_num) return true;
                        int n = 0;
                        if (!dl.WriteFile(write, read, ref n) || n <= 0) return false;
                        child.LDownLoad_num += n;
                    }
                }
                return child.LDownLoad_Sum <= child.LDownLoad_num;
            }
            finally
            {
                if (response != null) response.Close();
                if (write != null) write.Close();
            }
        }

        [Fact]
        public void PackFileDownloadsResumesAfterPauseAndIsEncryptedWithUserKey()
        {
            using (PackFileServer s = new PackFileServer())
            {
                Class_BGPublicDL dl = new Class_BGPublicDL();
                // as the directory worker builds it: URL = root + DatStoreAdd, shown size from DatFileSize
                Class_BGResourceChild child = new Class_BGResourceChild
                {
                    StrFile_Url = s.Root + "pack/101/colors.txt",
                    StrFile_Path = Path.Combine(s.Folder, "颜色歌.txt"),
                    LDownLoad_Sum = 2320,
                };
                byte[] expected = File.ReadAllBytes(Path.Combine(s.Www, "pack", "101", "colors.txt"));

                Assert.False(DownLoadPass(dl, child, 3));                   // paused after three chunks
                Assert.Equal(3 * 512, new FileInfo(child.StrFile_Path).Length);
                Assert.Equal(expected.Length, child.LDownLoad_Sum);          // total taken from the response
                Assert.Equal(66, child.IDownLoad_Schedule);

                Assert.True(DownLoadPass(dl, child, int.MaxValue));          // resumed from the bytes on disk
                Assert.Equal(expected, File.ReadAllBytes(child.StrFile_Path));
                Assert.Equal(100, child.IDownLoad_Schedule);

                // a further pass over the complete file (e.g. paused right after the last chunk) finishes at once
                Assert.True(DownLoadPass(dl, child, int.MaxValue));
                Assert.Equal(expected, File.ReadAllBytes(child.StrFile_Path));

                // finish: the encrypted copy <file>.alrizo that the file worker later recognises
                EncrytionFile.EncryptFile(child.StrFile_Path, child.StrFile_Path + ".alrizo", "key-of-the-user");
                Assert.True(EncrytionFile.CheckDecryptFile(child.StrFile_Path + ".alrizo", "key-of-the-user"));
                Assert.False(EncrytionFile.CheckDecryptFile(child.StrFile_Path + ".alrizo", "another-key"));
            }
        }

        [Fact]
        public void IconIsFetchedWholeOverAnOldCopy()
        {
            using (PackFileServer s = new PackFileServer())
            {
                // Class_BGDLResourcePackCauseIco.IcoDownload
                Class_BGPublicDL dl = new Class_BGPublicDL();
                string path = Path.Combine(s.Folder, "cover.png");
                File.WriteAllBytes(path, new byte[4096]);
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                Stream write = null;
                long total = 0;
                Assert.True(dl.CreateHttpWebRequest(s.Root + "pack/101/cover.png", ref request));
                Assert.True(dl.CreateHttpWebResponse(0, ref total, request, ref response));
                Assert.True(dl.CreateFileStream(path, ref write));
                Assert.True(dl.WriteFile(write, response));
                write.Close();
                response.Close();
                Assert.Equal(File.ReadAllBytes(Path.Combine(s.Www, "pack", "101", "cover.png")), File.ReadAllBytes(path));
            }
        }

        [Fact]
        public void FailedRequestsReturnFalseWithoutThrowing()
        {
            using (PackFileServer s = new PackFileServer())
            {
                Class_BGPublicDL dl = new Class_BGPublicDL();
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                long total = 0;
                Assert.False(dl.CreateHttpWebRequest("not a url", ref request));

                Assert.True(dl.CreateHttpWebRequest(s.Root + "pack/101/missing.txt", ref request));
                Assert.False(dl.CreateHttpWebResponse(0, ref total, request, ref response));
                Assert.Equal(0, total);

                s.Server.Stop();
                Assert.True(dl.CreateHttpWebRequest(s.Root + "pack/101/colors.txt", ref request));
                Assert.False(dl.CreateHttpWebResponse(0, ref total, request, ref response));

                Stream write = null;
                long have = 0;
                Assert.False(dl.CreateFileStream(Path.Combine(s.Folder, "no-such-folder", "a.txt"), ref write, ref have));
            }
        }
    }
}
