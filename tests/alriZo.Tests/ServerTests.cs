using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using alriZo.Common;
using alriZo.Common.Security;
using alriZo.Common.UserInfo;
using alriZo.Model;
using alriZo.Servers;
using alriZo.ViewModel.Local.Info;
using Xunit;
using WebState = alriZo.Servers.Class_ServiceEnum.WebState;

namespace alriZo.Tests
{
    /// <summary>
    /// Starts stubs/iYourServer in this process on a free 127.0.0.1 port with a copy of its data folder in a
    /// temporary folder, and points Paths (service address, local user file) and the proxy at it.
    /// Tests that use it share static state (Paths, Class_User, the proxy): put them in <see cref="Collection"/>.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public const string Collection = "server and user statics";
        /// <summary>
        /// A new Guid per instance gives each test its own folder, with 32 hex digits and no
        /// dashes.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "alriZo-server-" + Guid.NewGuid().ToString("N"));
        public readonly iYourServer.Server Server;

        public StandInServer()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory, data = Path.Combine(Folder, "data");
            Directory.CreateDirectory(data);
            // Only top-level files are copied, because GetFiles does not recurse.
            foreach (string f in Directory.GetFiles(Path.Combine(bin, "data")))
                File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
            // Pack files are served straight from the build's www folder; only the data folder is
            // copied.
            Server = new iYourServer.Server(FreePort(), data, Path.Combine(bin, "www"));
            Server.Start();
            // The user file, service address and proxy URL are all set before the first
            // UserManager call.
            Paths.UserInfoFile = Path.Combine(Folder, "alriZoUsers.dat");
            Paths.WebServersRemoteAddress = Server.ServiceUrl;
            Class_ServiceFunction.SetWebUrl(Paths.WebServersRemoteAddress);
            UserManager.GetDefaultUser();
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port, and stopping the listener frees
            // it for the server to bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>The local user file in plain text.</summary>
        public string LocalUsers()
        {
            return EncrytionUser.DecryptUsers(Paths.UserInfoFile);
        }

        public void Dispose()
        {
            Server.Stop();
            // Delete errors are ignored so a leftover file cannot fail a test that already passed.
            try { Directory.Delete(Folder, true); } catch { }
        }
    }

    [Collection(StandInServer.Collection)]
    public class ServerTests
    {
        /// <summary>
        /// This MD5 hash is what every test passes as the password.
        /// </summary>
        static readonly string Md5Teacher = EncrytionUser.GetMD5("123456");

        [Fact]
        public void OnlineLogin_FillsUserAndSavesIt_RefusesWrongPassword_DefaultNeedsNoCall()
        {
            using (StandInServer s = new StandInServer())
            {
                Assert.Equal((int)WebState.AccPassWordIncorrect, UserManager.Login("teacher", EncrytionUser.GetMD5("wrong")));
                Assert.Equal((int)WebState.DefaultUser, UserManager.Login("Default", ""));
                // Neither the refused login nor the default login writes a local user file.
                Assert.False(File.Exists(Paths.UserInfoFile));

                Assert.Equal(0, UserManager.Login("teacher", Md5Teacher));
                Assert.Equal(1001, Class_User.UID);
                Assert.Equal("teacher", Class_User.Nick);
                Assert.Equal(",3,14,", Class_User.UserAuthority);
                Assert.Equal("阳光幼儿园", Class_User.kindergarten);
                // The saved line has the form UID|nick|hash|true|nick plus the first six
                // characters of the hash|authority|kindergarten, ending with a semicolon.
                Assert.Equal("1001|teacher|" + Md5Teacher + "|true|teacher" + Md5Teacher.Substring(0, 6) + "|,3,14,|阳光幼儿园;", s.LocalUsers());
            }
        }

        [Fact]
        public void PasswordChange_ChangesServerAndLocalFile_RefusesWrongOldPassword()
        {
            using (StandInServer s = new StandInServer())
            {
                string md5New = EncrytionUser.GetMD5("new-secret");
                Assert.Equal(0, UserManager.Login("teacher", Md5Teacher));

                // A wrong old password gives ParamInvalid and leaves the old hash in the local
                // file.
                Assert.Equal((int)WebState.ParamInvalid, UserManager.ModUserPassword("teacher", EncrytionUser.GetMD5("wrong"), md5New));
                Assert.Contains("|" + Md5Teacher + "|", s.LocalUsers());

                Assert.Equal((int)WebState.Success, UserManager.ModUserPassword("teacher", Md5Teacher, md5New));
                Assert.Equal(md5New, Class_User.Passwrod);
                Assert.StartsWith("1001|teacher|" + md5New + "|true|", s.LocalUsers());
                // After the change, the old hash fails with AuthFailed rather than
                // AccPassWordIncorrect.
                Assert.Equal((int)WebState.AuthFailed, UserManager.Login("teacher", Md5Teacher));
                Assert.Equal(0, UserManager.Login("teacher", md5New));
            }
        }

        [Fact]
        public void CourseAndProductData_ParseIntoResources_WithinTheUsersAuthority()
        {
            using (new StandInServer())
            {
                Assert.Equal(0, UserManager.Login("teacher", Md5Teacher));
                // Class_Product.InitialResource (SpecialList, course 8001 for ",3,") and the download queue read them with Resource.ParseDataset
                DataSet course = null;
                // Course 8001 returns five tables, which Resource.ParseDataset turns into one
                // Resource per product.
                Assert.Equal(WebState.Success, Class_ServiceFunction.CourseGetByUserID(Class_User.Nick, Class_User.Passwrod, 8001, ref course));
                Assert.Equal(5, course.Tables.Count);
                List<Resource> courses = Resource.ParseDataset(course);
                // 托班 (codes 2,3) and the course's common pack; not 小班 (codes 4,5)
                Assert.Equal(new long[] { 101, 190 }, courses.Select(r => r.ProductData.ProductInfo.ProductID).OrderBy(i => i));
                Assert.Contains(courses.SelectMany(r => r.ProductNode), n => n.NodeID == 8001 && n.NodeName == "探索课程");
                Assert.True(courses.Single(r => r.ProductData.ProductInfo.ProductID == 190).ProductData.ProductInfo.IsCommonResource);

                DataSet product = null;
                Assert.Equal(WebState.Success, Class_ServiceFunction.ProductGetByProID(Class_User.Nick, Class_User.Passwrod, new long[] { 101 }, ref product));
                Pro_Duct p101 = Resource.ParseDataset(product).Single().ProductData;
                Pro_Info info = p101.ProductInfo;
                Assert.Equal(new object[] { "认识颜色", "专题", "1.1", 8002L, 1011, "pack/101/cover.png" },
                    new object[] { info.ProductName, info.ProductType, info.Edition, info.SubjectID, info.PEdtID, info.IconLocation });
                Assert.Equal(190, p101.ProCommonID.Single().ProID);
                // The levels parsed for product 101 have LSIDs 0 and 10111.
                Assert.Equal(new long[] { 0, 10111 }, p101.ProductLevel.Select(l => l.LSID).OrderBy(i => i));
                Assert.Equal(3, p101.ProductDetail.Count);
                // Each DatStoreAdd is a path relative to the www folder the server serves.
                Assert.All(p101.ProductDetail, d => Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www", d.DatStoreAdd))));

                // Product 102 lies outside the user's authority, so the call gives NoRight.
                Assert.Equal(WebState.NoRight, Class_ServiceFunction.ProductGetByProID(Class_User.Nick, Class_User.Passwrod, new long[] { 102 }, ref product));
                Assert.Equal(WebState.Success, Class_ServiceFunction.CourseGetByUserID(Class_User.Nick, Class_User.Passwrod, 8011, ref course));
                Assert.Equal(new long[] { 111, 112 }, Resource.ParseDataset(course).Select(r => r.ProductData.ProductInfo.ProductID).OrderBy(i => i));
            }
        }

        [Fact]
        public void NewEdition_ReturnsOnlyTheIdsWhoseEditionDiffers()
        {
            using (new StandInServer())
            {
                Assert.Equal(0, UserManager.Login("teacher", Md5Teacher));
                long[] ids = { 101, 111, 201 };
                // The ids array is passed by ref and replaced with only the ids whose edition
                // differs from the one sent, so of 101, 111 and 201 only 101 remains.
                Assert.Equal(WebState.Success, Class_ServiceFunction.ProductGetNewEdition(Class_User.Nick, Class_User.Passwrod, ref ids, new[] { "1.0", "2.0", "1.0" }));
                Assert.Equal(new long[] { 101 }, ids);
            }
        }

        [Fact]
        public void DownloadReport_ReachesTheServer()
        {
            using (StandInServer s = new StandInServer())
            {
                // Class_BGDLManage reports a finished pack as "UID,ProID,ProPrice,Edition" with the nick and hash saved with it
                Assert.Equal(WebState.Success, Class_ServiceFunction.ProductDownloadUpload("teacher", Md5Teacher, new[] { "1001,101,0.00,1.1" }));
                // The server writes the report into the temporary copy of the data folder, where
                // the test reads it back.
                XElement report = XDocument.Load(Path.Combine(s.Folder, "data", "downloads.xml")).Root.Elements("Download").Single();
                Assert.Equal("101|1.1", report.Element("ProID").Value + "|" + report.Element("Edition").Value);
            }
        }

        [Fact]
        public void ServerDown_ProbeFails_GivesServerError()
        {
            using (StandInServer s = new StandInServer())
            {
                // The server is stopped before login, so the call gets ServerError, and the test
                // expects Nick to be "default" afterwards.
                s.Server.Stop();
                Assert.Equal((int)WebState.ServerError, UserManager.Login("teacher", Md5Teacher));
                Assert.Equal("default", Class_User.Nick);
            }
        }
    }
}
