using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using alriZo.Common;
using alriZo.Common.BaseInfo;
using alriZo.ViewModel;
using Xunit;

namespace alriZo.Tests
{
    /// <summary>
    /// 主程序外壳中不经过 WPF 的部分：启动时的版本检查（BaseWindows.InitializeVersion 的两步）。
    /// 每次启动在新的应用程序域中运行（Settings.Current、Paths、Class_UpVer 的静态状态如同程序重新启动），
    /// 该域的配置文件给出升级服务器的地址（App.config 的 UpdateServerPath）。
    /// </summary>
    public class UiTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, so no run sees an update.xml left by another;
        /// Dispose removes it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alriZoUiTests", Guid.NewGuid().ToString("N"));

        public UiTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            // Cleanup failures are swallowed so that a file still in use cannot fail a test that
            // passed.
            try { Directory.Delete(_dir, true); } catch { }
        }

        [Fact]
        public void StartWritesTheLocalUpdateFileAndStartsTheUpdaterOnlyForAnotherServerVersion()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            using (iYourServer.Server server = new iYourServer.Server(StandInServer.FreePort(), Path.Combine(bin, "data"), Path.Combine(bin, "www")))
            {
                server.Start();
                string serverFile = server.Prefix + "staticback/resource/alriZo/update.xml";
                // The test expects the data folder to be the alrizo subfolder of _dir, because
                // StartProgram points XDG_CONFIG_HOME at _dir.
                string localFile = Path.Combine(_dir, "alrizo", "update.xml");

                // 第一次启动：本地 update.xml 按 alriZo.exe 的文件版本写出；服务器是 1.0.1.0，要升级
                string exeVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(bin, "alriZo.exe")).FileVersion;
                // No local file exists yet, so the expected local version is the exe's file
                // version, and the expected flag is True as long as that version differs from the
                // server's 1.0.1.0.
                Assert.Equal(exeVersion + "|True", Start(serverFile));
                Assert.Equal(exeVersion, XDocument.Load(localFile).Root.Element("version").Value);

                // 升级后本地版本与服务器相同：不再启动升级程序，已有的 update.xml 不被改写
                XDocument local = XDocument.Load(localFile);
                // Writing the server version into the local file makes the two equal; the second
                // run must then keep that value, not restore the exe version.
                local.Root.Element("version").Value = "1.0.1.0";
                local.Save(localFile);
                Assert.Equal("1.0.1.0|False", Start(serverFile));

                // 服务器上没有 update.xml，或服务器不在：不升级
                Assert.Equal("1.0.1.0|False", Start(server.Prefix + "missing/update.xml"));
                // After Stop nothing answers at the prefix, and the expected result is the same as
                // for a missing file.
                server.Stop();
                Assert.Equal("1.0.1.0|False", Start(serverFile));
            }
        }

        /// <summary>
        /// 一次启动：设置与数据目录（WinReLoad.InitializePath），然后 CUpdateVer、CheckUpdateClient；
        /// 返回“本地版本|是否启动升级程序”
        /// </summary>
        private string Start(string updateServerPath)
        {
            // 程序的 alriZo.exe.config，升级服务器地址指向替身
            string config = Path.Combine(_dir, "alriZo.exe.config");
            // The built config is reloaded on every call, so each run changes only
            // UpdateServerPath; Single throws if that key is absent or appears twice.
            XDocument program = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "alriZo.exe.config"));
            program.Descendants("add").Single(a => (string)a.Attribute("key") == "UpdateServerPath").SetAttributeValue("value", updateServerPath);
            program.Save(config);
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = config;
            // 与程序相同，BaseDirectory 以分隔符结尾（Class_UpVer 直接在其后接文件名）
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            AppDomain domain = AppDomain.CreateDomain("start", null, setup);
            try
            {
                // DoCallBack takes a static delegate with no arguments, so the folder is passed
                // through domain data.
                domain.SetData("dir", _dir);
                domain.DoCallBack(StartProgram);
                // Exceptions are caught inside the other domain and come back as text; the
                // assertion message then shows the full stack trace.
                string error = domain.GetData("error") as string;
                Assert.True(error == null, error);
                return domain.GetData("result") as string;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void StartProgram()
        {
            try
            {
                string dir = (string)AppDomain.CurrentDomain.GetData("dir");
                string home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                // Environment variables are process-wide, so the override lasts only while
                // Settings.Current is read, and the finally block restores the old value even when
                // that read throws.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
                try
                {
                    Paths.DataFolder = Settings.Current.DataFolder;
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
                }
                Class_UpVer.CUpdateVer();
                bool update = Class_UpVer.CheckUpdateClient();
                AppDomain.CurrentDomain.SetData("result", Class_UpVer.ReadLocalVersion() + "|" + update);
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("error", e.ToString());
            }
        }
    }
}
