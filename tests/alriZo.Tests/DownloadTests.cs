/*
 * Runs the download path without WPF. DownLoadPass replays one pass of the file worker against
 * Class_BGPublicDL: it opens the target for append, asks the StandInServer for the rest of the
 * file, then copies it chunk by chunk. Calling it again therefore resumes from the bytes already
 * on disk. Product101 logs in and fetches the product record, and Child turns one of its details
 * into the file child that the first test downloads. The other tests cover the icon fetch and its
 * failure returns, the pack record written and read back, how a pack's pause flag reaches its
 * files, and the speed and size text.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using alriZo.Common.Download;
using alriZo.Common.Security;
using alriZo.Common.UserInfo;
using alriZo.Download;
using alriZo.Model;
using alriZo.Model.FilesInfo;
using alriZo.Servers;
using alriZo.ViewModel.Download;
using alriZo.ViewModel.Local.Info;
using Xunit;

namespace alriZo.Tests
{
    /// <summary>
    /// The download manager's classes hold WPF controls (Class_BGDLManageObject), so these tests run the parts that
    /// touch none: the file transfer of the file worker with the shared engine, the per-pack task record, and the
    /// rules pause, progress and speed rest on. The pack file root is the stand-in server's address.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class DownloadTests
    {
        /// <summary>Logs in as the stand-in's teacher and returns product 101 the way AddDownLoadResourceTask gets it.</summary>
        static Resource Product101()
        {
            // Login returns 0 on success; the nick and password passed to ProductGetByProID below
            // come from Class_User after this login.
            Assert.Equal(0, UserManager.Login("teacher", EncrytionUser.GetMD5("123456")));
            DataSet ds = new DataSet();
            Assert.Equal(Class_ServiceEnum.WebState.DBOpSucceed, Class_ServiceFunction.ProductGetByProID(Class_User.Nick, Class_User.Passwrod, new long[] { 101 }, ref ds));
            // Single fails the test unless the dataset parses to exactly one resource.
            return Resource.ParseDataset(ds).Single();
        }

        /// <summary>The file child of one detail, built as Class_BGDLCreateCauseDirectory does (URL = root + DatStoreAdd).</summary>
        static Class_BGResourceChild Child(string root, Pro_Detail detail, string path)
        {
            Class_BGResourceChild child = new Class_BGResourceChild();
            // The file URL is the root followed by the detail's DatStoreAdd, so with the server
            // prefix and pack/101/colors.txt it is the address the first test checks; the last
            // argument is a 1.1 path beside the target file.
            Assert.True(Class_BGDLCreateCauseDirectory.CreateResourcePackChild(ref child, "101", detail.DetID.ToString(), root + detail.DatStoreAdd,
                "", detail.DatDescription, path, detail.DatFileSize.ToString(), detail.DatumType, Path.Combine(Path.GetDirectoryName(path), "1.1")));
            return child;
        }

        /// <summary>
        /// One pass of Class_BGDLResourcePackCauseFile.DownLoadStart over a file child with the shared engine
        /// (Class_BGDLManageObject.OPublicDownLoad): open for append, request, response from the bytes on disk,
        /// then one chunk per loop until the total is reached, or until maxChunks (the pack is paused).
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
                // CreateFileStream opens the target for appending and reports its current length
                // in have, which becomes the downloaded count: 0 on a first pass, the bytes
                // already written after a pause.
                Assert.True(dl.CreateFileStream(child.StrFile_Path, ref write, ref have));
                child.LDownLoad_num = have;
                if (!dl.CreateHttpWebRequest(child.StrFile_Url, ref request)) return false;
                // Only a resumed pass hands the known total in; a fresh pass leaves total at 0 for
                // the response to fill.
                if (child.LDownLoad_num != 0) total = child.LDownLoad_Sum;
                // The response starts at the downloaded count, so a resumed pass only receives
                // what is missing.
                if (!dl.CreateHttpWebResponse(child.LDownLoad_num, ref total, request, ref response)) return false;
                child.LDownLoad_Sum = total;
                // A file already complete, as on the third pass of the first test, counts as
                // finished without reading the body.
                if (child.LDownLoad_Sum <= child.LDownLoad_num) return true;
                using (Stream read = response.GetResponseStream())
                {
                    for (int chunk = 0; chunk < maxChunks; chunk++)
                    {
                        // Checked before each read, so no read is attempted once the total is
                        // reached.
                        if (child.LDownLoad_Sum <= child.LDownLoad_num) return true;
                        int n = 0;
                        // A failed write or a zero-byte read before the total means the stream
                        // ended early, so the pass reports unfinished.
                        if (!dl.WriteFile(write, read, ref n) || n <= 0) return false;
                        child.LDownLoad_num += n;
                    }
                }
                // Running out of chunks acts as the pause: the pass is unfinished unless the last
                // chunk happened to complete the file.
                return child.LDownLoad_Sum <= child.LDownLoad_num;
            }
            finally
            {
                // Both are closed on every exit, the early returns included, so the next pass can
                // reopen the same file for append.
                if (response != null) response.Close();
                if (write != null) write.Close();
            }
        }

        [Fact]
        public void PackFile_DownloadsFromTheRoot_ResumesAfterPause_IsEncryptedWithTheUserKey()
        {
            using (StandInServer s = new StandInServer())
            {
                Pro_Detail detail = Product101().ProductData.ProductDetail.Single(d => d.DatStoreAdd == "pack/101/colors.txt");
                // The target lies in the server's folder and takes its file name from
                // DatDescription.
                Class_BGResourceChild child = Child(s.Server.Prefix, detail, Path.Combine(s.Folder, detail.DatDescription));
                Assert.Equal(s.Server.Prefix + "pack/101/colors.txt", child.StrFile_Url);
                // The size is kept as a unit string, not as the byte count.
                Assert.Equal("2KB", child.StrFile_Size);
                byte[] expected = File.ReadAllBytes(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "www", "pack", "101", "colors.txt"));
                Class_BGPublicDL dl = new Class_BGPublicDL();

                // A maxChunks of 3 stops the pass early the way a pause does.
                Assert.False(DownLoadPass(dl, child, 3));                   // paused after three chunks
                // Each WriteFile call here moves 512 bytes, so three chunks leave 1536 bytes on
                // disk.
                Assert.Equal(3 * 512, new FileInfo(child.StrFile_Path).Length);
                // The total is known after a pass that stopped early, because it comes from the
                // response.
                Assert.Equal(expected.Length, child.LDownLoad_Sum);
                // The schedule follows the downloaded count against that total: 1536 bytes of the
                // full length read as 66.
                Assert.Equal(66, child.IDownLoad_Schedule);

                // The second pass sees 1536 bytes on disk and hands LDownLoad_Sum in as the known
                // total.
                Assert.True(DownLoadPass(dl, child, int.MaxValue));          // resumed from the bytes on disk
                Assert.Equal(expected, File.ReadAllBytes(child.StrFile_Path));
                Assert.Equal(100, child.IDownLoad_Schedule);

                // paused right after the last chunk: the next pass finds nothing left and finishes at once
                Assert.True(DownLoadPass(dl, child, int.MaxValue));
                Assert.Equal(expected, File.ReadAllBytes(child.StrFile_Path));

                // finish (Class_BGDLManage.LoadResourcePackDataAsny): <file>.alrizo with the user's key, which the
                // file worker later accepts as already downloaded
                EncrytionFile.EncryptFile(child.StrFile_Path, child.StrFile_Path + ".alrizo", Class_User.UserKey);
                Assert.True(EncrytionFile.CheckDecryptFile(child.StrFile_Path + ".alrizo", Class_User.UserKey));
                // A different key fails the check, so the copy only opens for this user's key.
                Assert.False(EncrytionFile.CheckDecryptFile(child.StrFile_Path + ".alrizo", "another-user-key"));
            }
        }

        [Fact]
        public void Icon_IsFetchedWholeOverAnOldCopy_FailuresReturnFalseWithoutThrowing()
        {
            using (StandInServer s = new StandInServer())
            {
                // Class_BGDLResourcePackCauseIco.IcoDownload
                Class_BGPublicDL dl = new Class_BGPublicDL();
                string path = Path.Combine(s.Folder, "cover.png");
                // A 4096-byte old copy is put in place first; the result must still equal
                // cover.png byte for byte, so this CreateFileStream overload replaces the file
                // rather than appending to it.
                File.WriteAllBytes(path, new byte[4096]);
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                Stream write = null;
                long total = 0;
                Assert.True(dl.CreateHttpWebRequest(s.Server.Prefix + "pack/101/cover.png", ref request));
                // Offset 0 asks for the whole file.
                Assert.True(dl.CreateHttpWebResponse(0, ref total, request, ref response));
                Assert.True(dl.CreateFileStream(path, ref write));
                // This WriteFile overload copies the whole response in one call, unlike the
                // chunked one used by DownLoadPass.
                Assert.True(dl.WriteFile(write, response));
                write.Close();
                response.Close();
                Assert.Equal(File.ReadAllBytes(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "www", "pack", "101", "cover.png")), File.ReadAllBytes(path));

                // a missing file, then the server down: false, no exception (the icon worker has no catch)
                total = 0;
                // A malformed address fails while the request is built.
                Assert.False(dl.CreateHttpWebRequest("not a url", ref request));
                // A missing path still builds a request; the failure comes from the response.
                Assert.True(dl.CreateHttpWebRequest(s.Server.Prefix + "pack/101/missing.png", ref request));
                Assert.False(dl.CreateHttpWebResponse(0, ref total, request, ref response));
                Assert.Equal(0, total);
                s.Server.Stop();
                // Building a request does not contact the server, so it succeeds after Stop and
                // only the response fails.
                Assert.True(dl.CreateHttpWebRequest(s.Server.Prefix + "pack/101/cover.png", ref request));
                Assert.False(dl.CreateHttpWebResponse(0, ref total, request, ref response));
                long have = 0;
                // Opening a file in a folder that does not exist returns false rather than
                // throwing.
                Assert.False(dl.CreateFileStream(Path.Combine(s.Folder, "no-such-folder", "a.txt"), ref write, ref have));
            }
        }

        [Fact]
        public void PackRecord_WrittenAndReadBack_ARewriteWithFewerDetailsReadsTheNewOne()
        {
            using (StandInServer s = new StandInServer())
            {
                // the queued entry (AddDwonLoadSourceDataResource) with the download info of ManageDownLoadData
                Resource product = Product101();
                // ProductNode and ProductData come from the server result, so the record carries
                // the whole product graph.
                Class_BGResourcePackSourceData data = new Class_BGResourcePackSourceData { LResourcePackId = 101, ProductNode = product.ProductNode, ProductData = product.ProductData };
                // IResourceSum is the number of detail files, 3 for product 101; IResourceNum
                // starts at 0.
                data.ProductDownLoadInfoData.IResourceSum = data.ProductData.ProductDetail.Count;
                data.ProductDownLoadInfoData.StrUNickName = Class_User.Nick;
                data.ProductDownLoadInfoData.StrPassword = Class_User.Passwrod;
                data.ProductDownLoadInfoData.StrResourceId = "101";
                data.ProductDownLoadInfoData.StrEdition = data.ProductData.ProductInfo.Edition;
                string dat = Path.Combine(s.Folder, "1.1.dat");
                // WriteResourcePackData serialises the whole record to the .dat file and reports
                // success.
                Assert.True(Class_BGDLManage.WriteResourcePackData(dat, data));

                Class_BGResourcePackSourceData back = new Class_BGResourcePackSourceData();
                Assert.True(Class_BGDLManage.ReadResourcePackData(dat, ref back));
                Assert.Equal(101, back.LResourcePackId);
                Assert.Equal("认识颜色", back.ProductData.ProductInfo.ProductName);
                Assert.Equal(data.ProductData.ProductDetail.Select(d => d.DatStoreAdd), back.ProductData.ProductDetail.Select(d => d.DatStoreAdd));
                Assert.Equal(data.ProductNode.Count, back.ProductNode.Count);
                // The password comes back as the stored hash, and the edition is the product's
                // current one, 1.1.
                Assert.Equal(new object[] { 3, 0, "teacher", Class_User.Passwrod, "101", "1.1" },
                    new object[] { back.ProductDownLoadInfoData.IResourceSum, back.ProductDownLoadInfoData.IResourceNum, back.ProductDownLoadInfoData.StrUNickName,
                                   back.ProductDownLoadInfoData.StrPassword, back.ProductDownLoadInfoData.StrResourceId, back.ProductDownLoadInfoData.StrEdition });

                // one file done: the record is rewritten in place (BackFillDataBase), here with a smaller graph
                back.ProductDownLoadInfoData.IResourceNum = 1;
                // Dropping a detail and all the nodes makes the second write smaller than the
                // first.
                back.ProductData.ProductDetail.RemoveAt(2);
                back.ProductNode.Clear();
                Assert.True(Class_BGDLManage.WriteResourcePackData(dat, back));
                Class_BGResourcePackSourceData again = new Class_BGResourcePackSourceData();
                // Reading back 2 details and an empty node list shows the smaller rewrite replaced
                // the earlier content of the same file.
                Assert.True(Class_BGDLManage.ReadResourcePackData(dat, ref again));
                Assert.Equal(1, again.ProductDownLoadInfoData.IResourceNum);
                Assert.Equal(2, again.ProductData.ProductDetail.Count);
                Assert.Empty(again.ProductNode);
            }
        }

        [Fact]
        public void PausingAPack_StopsOnlyItsUnfinishedFiles_ResumingStartsThemAgain()
        {
            // A finished file keeps its status false; the unfinished one starts at the default.
            Class_BGResourceChild done = new Class_BGResourceChild { BDownLoad_Finish = true, BDownLoad_Status = false };
            Class_BGResourceChild open = new Class_BGResourceChild();
            Class_BGResourceChildList files = new Class_BGResourceChildList();
            files.BGResourceChildList.Add(done);
            files.BGResourceChildList.Add(open);
            // the working pack and the saved pack share the list (Class_BGResourcePackManage.CreateResourcePack)
            Class_BGMResourcePack working = new Class_BGMResourcePack { OBGResourcePackChild_List = files };
            Class_BGSResourcePack saved = new Class_BGSResourcePack { OBGResourcePackChild_List = files };

            // Setting the pack flag pushes it down to the files in its list.
            working.BResourcePackDL_Status = false;                          // EditResourcePackDLStatus(id, version, false)
            Assert.False(open.BDownLoad_Status);
            Assert.False(done.BDownLoad_Status);
            // Resuming sets only the unfinished file back to running; the finished one stays
            // false.
            working.BResourcePackDL_Status = true;
            Assert.True(open.BDownLoad_Status);
            Assert.False(done.BDownLoad_Status);
            // The saved pack holds the same list object, so its flag reaches the same children.
            saved.BResourcePackDL_Status = false;                            // WriteResourcePackChildListCauseData
            Assert.False(open.BDownLoad_Status);
        }

        [Fact]
        public void SpeedPerSecondAndSizes_AreShownInUnits()
        {
            // Speed is the bytes counted since the last InitSpeed over the milliseconds given:
            // 1536 bytes in 1000 ms is 1536 per second, shown as 1.5KB.
            Class_BGDLCountSpeed counter = new Class_BGDLCountSpeed();
            counter.LDownloadBytes += 1536;
            counter.InitSpeed(1000);
            Assert.Equal("1.5KB", Class_ConvertSpeed.GetAutoSizeString(counter.Speed, 1));
            counter.LDownloadBytes += 512;
            // Only the 512 new bytes count, over 500 ms: 1024 per second, shown as 1.0KB.
            counter.InitSpeed(500);
            Assert.Equal("1.0KB", Class_ConvertSpeed.GetAutoSizeString(counter.Speed, 1));
            // With no bytes since the last call the speed is 0.
            counter.InitSpeed(1000);
            Assert.Equal("0.0B", Class_ConvertSpeed.GetAutoSizeString(counter.Speed, 1));

            // Units step by 1024 and the second argument is the number of decimals, so 5 MiB plus
            // 100 bytes rounds to 5MB.
            Assert.Equal("33B", Class_ConvertSpeed.GetAutoSizeString(33, 0));
            Assert.Equal("5MB", Class_ConvertSpeed.GetAutoSizeString(5 * 1024 * 1024 + 100, 0));
            Assert.Equal("3GB", Class_ConvertSpeed.GetAutoSizeString(3.0 * 1024 * 1024 * 1024, 0));
        }
    }
}
