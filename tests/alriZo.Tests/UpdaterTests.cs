/*
 * Exercises the updater's classes in this domain with ClassPath's static fields pointed at a
 * temporary root and at a stub server on a free port. xUnit builds a new instance for each test,
 * so the constructor resets those statics and restarts the server before every test. Each test
 * first writes a local update.xml with WriteLocal and then calls ClassCompare, ClassUpdate or
 * ClassApp. The download test runs Installer in a separate application domain with a rewritten
 * config. Because statics are not shared across domains, Installer repeats UseFolders and
 * WriteLocal there, and it sends its callback log back as a string array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using IUpdateExt;
using Xunit;

namespace alriZo.Tests
{
    /// <summary>
    /// Issue 8: the updater's jobs (check, download and install, restart) through its own classes, against
    /// stubs/iYourServer (in this process, on a free 127.0.0.1 port) serving www/staticback/resource/alriZo/.
    /// The data folder and the program folder are temporary folders set in ClassPath's public static fields.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// The tests assume that the server's update.xml carries ServerVersion and that OldVersion
        /// compares as older.
        /// </summary>
        const string OldVersion = "1.0.0.0", ServerVersion = "1.0.1.0";
        /// <summary>
        /// Unique per instance and deleted in Dispose, so local files never carry over between
        /// tests.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "alriZo-updater-" + Guid.NewGuid().ToString("N"));
        readonly iYourServer.Server server;
        readonly string resource;

        public UpdaterTests()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            server = new iYourServer.Server(StandInServer.FreePort(), Path.Combine(bin, "data"), Path.Combine(bin, "www"));
            server.Start();
            resource = server.Prefix + "staticback/resource/alriZo/";
            UseFolders(root);
            ClassPath.serverpath = resource + "update.xml";
            ClassPath.versionlist = resource + "VersionList.xml";
        }

        public void Dispose()
        {
            // The server is stopped before the root is deleted; deletion errors are ignored.
            server.Stop();
            try { Directory.Delete(root, true); } catch { }
        }

        /// <summary>Data folder and program folder under root; the local update.xml as the main program writes it.</summary>
        static void UseFolders(string root)
        {
            ClassPath.datapath = Path.Combine(root, "data");
            ClassPath.localpath = Path.Combine(ClassPath.datapath, "update.xml");
            ClassPath.tempdir = Path.Combine(ClassPath.datapath, "temp");
            ClassPath.basedir = Path.Combine(root, "program") + Path.DirectorySeparatorChar;
            // This field is static and would otherwise keep a value set by an earlier test in the
            // same domain.
            ClassConst.clientneed = "";
            Directory.CreateDirectory(ClassPath.datapath);
            Directory.CreateDirectory(ClassPath.basedir);
        }

        static void WriteLocal(string version)
        {
            File.WriteAllText(ClassPath.localpath,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Alrizo><version>" + version + "</version><description>alrizo</description>" +
                "<need>0</need><filelist><file name=\"alrizo\" url=\"/alrizo.zip\" lastversion=\"" + version + "\" />" +
                "<file name=\"iupdate\" url=\"/iupdate.zip\" lastversion=\"" + version + "\" /></filelist></Alrizo>");
        }

        [Fact]
        public void CheckOffersMandatoryUpdateWhenServerIsNewer()
        {
            WriteLocal(OldVersion);
            Assert.True(new ClassCompare().Need());
            Assert.True(new ClassUpdate().CheckUpdateClient());
            // Both packages are expected, in the order alrizo, iupdate.
            Assert.Equal(new[] { "alrizo", "iupdate" }, new ClassCompare().UpdateListFile().Select(v => v.Name).ToArray());
        }

        [Fact]
        public void CheckSaysNewestWhenVersionsAreEqual()
        {
            WriteLocal(ServerVersion);
            Assert.False(new ClassUpdate().CheckUpdateClient());
        }

        [Fact]
        public void CheckThrowsWhenServerCannotBeReached()
        {
            // WinUpdate's constructor catches this and shows ClassPath.errormessage.
            WriteLocal(OldVersion);
            // Nothing is started on this freshly chosen port, so the connection fails. Need
            // reports false instead of throwing, while CheckUpdateClient throws.
            ClassPath.serverpath = "http://127.0.0.1:" + StandInServer.FreePort() + "/staticback/resource/alriZo/update.xml";
            Assert.False(new ClassCompare().Need());
            Assert.ThrowsAny<Exception>(() => new ClassUpdate().CheckUpdateClient());
        }

        [Fact]
        public void RestartRecordsInstalledVersion()
        {
            WriteLocal(ServerVersion);
            new ClassApp().SaveVerion();
            // Trim allows a trailing newline after the version written to Vers.txt.
            Assert.Equal(ServerVersion, File.ReadAllText(Path.Combine(ClassPath.basedir, "Vers.txt")).Trim());
        }

        [Fact]
        public void DownloadInstallsPackagesAndSavesServerVersions()
        {
            // ClassPath reads its addresses from the program's config: run the job in an application domain whose
            // config is the built IUpdateExt.exe.config with every address pointed at the stand-in.
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(root, "IUpdateExt.exe.config");
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(bin, "IUpdateExt.exe.config"));
            // Every appSettings value becomes an address at the stub: UpdateServerPath ends in
            // update.xml, VersionListPath in VersionList.xml, and any other key gets the resource
            // folder itself.
            foreach (XmlElement add in settings.SelectNodes("configuration/appSettings/add"))
                add.SetAttribute("value", resource + (add.GetAttribute("key") == "UpdateServerPath" ? "update.xml"
                    : add.GetAttribute("key") == "VersionListPath" ? "VersionList.xml" : ""));
            settings.Save(config);
            // With ApplicationBase set to bin, the new domain loads the test assembly and the
            // updater from the same folder as this one.
            AppDomain domain = AppDomain.CreateDomain("updater", null,
                new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = config });
            string[] log;
            try
            {
                // The Installer is a proxy; Run executes in the updater domain, and its string
                // array is copied back across the boundary.
                Installer installer = (Installer)domain.CreateInstanceAndUnwrap(typeof(Installer).Assembly.FullName, typeof(Installer).FullName);
                log = installer.Run(root);
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            // With the progress lines filtered out, the messages must arrive in exactly this
            // order, ending with the button text.
            Assert.Equal(new[] { ClassPath.isupdating, ClassPath.isinstalling, ClassPath.isinstallok, "button " + ClassPath.isneedok },
                log.Where(l => !l.StartsWith("progress")).ToArray());
            // Progress is logged only when value reaches max, so each zip must produce a line
            // whose max equals its byte length.
            foreach (string zip in new[] { "alrizo.zip", "iupdate.zip" })
                Assert.Contains("progress " + new FileInfo(Path.Combine(bin, "www/staticback/resource/alriZo", zip)).Length, log);
            // These paths point to the same files Installer used, because the constructor ran
            // UseFolders with the same root in this domain.
            Assert.True(File.Exists(Path.Combine(ClassPath.tempdir, "alrizo.zip")));
            Assert.True(File.Exists(Path.Combine(ClassPath.tempdir, "iupdate.zip")));
            Assert.True(File.Exists(Path.Combine(ClassPath.basedir, "Resources", "UpdateNote.txt")));
            Assert.False(File.Exists(Path.Combine(ClassPath.basedir, "IUpdateNote.txt")));
            XmlDocument local = new XmlDocument();
            local.Load(ClassPath.localpath);
            Assert.Equal(ServerVersion, local.SelectSingleNode("Alrizo/version").InnerText);
            Assert.Equal("alrizo " + ServerVersion, local.SelectSingleNode("Alrizo/description").InnerText);
            Assert.Equal("1", local.SelectSingleNode("Alrizo/need").InnerText);
            Assert.All(local.SelectNodes("Alrizo/filelist/file").Cast<XmlNode>(), f => Assert.Equal(ServerVersion, f.Attributes["lastversion"].Value));
        }

        /// <summary>In the updater's application domain: what 更新 does after WinUpdate's check, with the window's callbacks logged.</summary>
        public class Installer : MarshalByRefObject
        {
            public string[] Run(string root)
            {
                UseFolders(root);
                WriteLocal(OldVersion);
                List<string> log = new List<string>();
                // Either the error message or the button callback releases the wait. The 60-second
                // limit keeps a stalled download from hanging the test, and whatever has been
                // logged is returned in either case.
                ManualResetEvent done = new ManualResetEvent(false);
                ClassClientDown ccdown = new ClassClientDown();
                // Each callback locks the list, and so does the final read, so the log stays
                // consistent if callbacks arrive on other threads.
                ccdown.refreshprogress = (value, max) => { if (value == max) lock (log) log.Add("progress " + max); };
                ccdown.refreshmessage = message =>
                {
                    lock (log) log.Add(message);
                    if (message == ClassPath.errormessage) done.Set();
                };
                ccdown.refreshcontent = content => { lock (log) log.Add("button " + content); done.Set(); };
                // Returns the same gate that WinUpdate passes before downloading; if no update is
                // offered, the sentinel fails the outer assertion.
                if (!new ClassCompare().Need() || !new ClassUpdate().CheckUpdateClient())
                    return new[] { "no update offered" };
                ccdown.ClientStartUpdate();
                done.WaitOne(TimeSpan.FromSeconds(60));
                lock (log) return log.ToArray();
            }
        }
    }
}
