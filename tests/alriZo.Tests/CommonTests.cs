using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using alriZo.Base;
using alriZo.Common;
using alriZo.Common.BaseInfo;
using alriZo.Common.Enums;
using alriZo.Common.Security;
using alriZo.Common.UserInfo;
using alriZo.Model;
using alriZo.Servers;
using Xunit;

// 测试会设置进程的环境变量（XDG_CONFIG_HOME）与程序的静态状态，各测试依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace alriZo.Tests
{
    /// <summary>
    /// 公共类库：启动时的设置与路径、授权文件离线登录、上次用户与注销，以及它们依赖的规则。
    /// 每个测试用自己的临时目录；每一步在新的应用程序域中运行，静态状态（Settings.Current、Paths、
    /// Class_User、UserManager）如同程序重新启动。
    /// </summary>
    public class CommonTests : IDisposable
    {
        private const string AidePassword = "aide-pass";
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own directory and no
        /// files are shared between tests.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alriZoCommonTests", Guid.NewGuid().ToString("N"));

        public CommonTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            // The directory is removed on a best-effort basis. A file still held open must not
            // turn a passed test into a failure.
            try { Directory.Delete(_dir, true); } catch { }
        }

        // ---- 任务 1：启动时的设置 ----

        [Fact]
        public void SettingsAreCreatedOnFirstRunAndReadBackOnTheNext()
        {
            // The first run has no Settings.dat, so it writes one under Dir/alrizo. The second run
            // must read that file rather than create a new one.
            string first = ProgramDomain.Run(_dir, StartProgram);
            Assert.True(File.Exists(Path.Combine(_dir, "alrizo", "Settings.dat")));
            // Encrypt salts at random, so equal stored values mean the second run read the file back.
            Assert.Equal(first, ProgramDomain.Run(_dir, StartProgram));
            // PathManager shares Settings.dat: holding a Settings, or broken, it gives CoreManager its defaults.
            ProgramDomain.Run(_dir, StartCore);
            // A separate directory, so the corrupt Settings.dat does not touch the one the earlier
            // runs wrote.
            string broken = Path.Combine(_dir, "broken");
            Directory.CreateDirectory(Path.Combine(broken, "alrizo"));
            File.WriteAllText(Path.Combine(broken, "alrizo", "Settings.dat"), "broken");
            // An unreadable Settings.dat must still give CoreManager its default paths. StartCore
            // asserts them and does not expect an exception.
            ProgramDomain.Run(broken, StartCore);
        }

        /// <summary>CoreManager.Initialize 读 PathManager 的路径。</summary>
        private static void StartCore()
        {
            // Every domain runs inside one process and shares one environment, so the variable is
            // saved here and put back in the finally block, even if Initialize throws.
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            try
            {
                CoreManager.Initialize();
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
            // The path is checked after the variable is restored, so it must have been worked out
            // and kept during Initialize. CoreManager spells the folder "alriZo" while Settings
            // uses "alrizo"; on a case-sensitive file system these are two folders.
            Assert.Equal(Path.Combine(Dir, "alriZo", "alriZoUsers.dat"), CoreManager.userinfoPath);
        }

        /// <summary>程序启动：Settings.Current，然后照 WinReLoad.InitializePath 填写 Paths。</summary>
        private static void StartProgram()
        {
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string local = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Dir);
            try
            {
                // Settings.Current has to be first touched inside this try, while both variables
                // point at Dir. Every later line reads the instance built here.
                Paths.DataFolder = Settings.Current.DataFolder;
            }
            finally
            {
                // The environment is the process's own: put it back once Settings.Current exists.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);
            }
            Paths.UserInfoFile = Settings.Current.UserInfoFile;
            Paths.updatePath = Settings.Current.updatePath;
            Paths.behaviorPath = Settings.Current.behaviorPath;
            Paths.exceptionPath = Settings.Current.exceptionPath;
            Paths.filePathTemp = Settings.Current.filePathTemp;
            Paths.UserEmpowerFile = Settings.Current.UserEmpowerFile;
            Paths.AppDataFolder = Settings.Current.OfficeDataFolder;
            // Both addresses are kept encrypted in Settings and are decrypted only when copied
            // into Paths.
            Paths.WebstoreRemoteAddress = EncrytionProfile.Decrypt(Settings.Current.WebStorePath);
            Paths.WebServersRemoteAddress = EncrytionProfile.Decrypt(Settings.Current.WebServersPath);
            Paths.DataSaveFolder = Settings.Current.DataFolder;

            string data = Path.Combine(Dir, "alrizo");
            Assert.Equal(data, Paths.DataFolder);
            Assert.Equal(Path.Combine(data, "alriZoUsers.dat"), Paths.UserInfoFile);
            Assert.Equal(Path.Combine(data, "update.xml"), Paths.updatePath);
            Assert.Equal("http://www.shop.example/shop/shopindex.html", Paths.WebstoreRemoteAddress);
            Assert.Equal("http://203.0.113.46:8888/alriZo_Service.asmx", Paths.WebServersRemoteAddress);
            // The stored value must not hold the plain address, only its encrypted form.
            Assert.DoesNotContain("alriZo_Service", Settings.Current.WebServersPath);
            Return(Settings.Current.WebStorePath + "|" + Settings.Current.WebServersPath);
        }

        // ---- 任务 2：授权文件离线登录 ----

        [Fact]
        public void OfflineLoginWithAuthorisationFileSetsTheUser()
        {
            ProgramDomain.Run(_dir, ExportAuthorisationFile);
            ProgramDomain.Run(_dir, LoginAideOffline);
        }

        [Fact]
        public void OfflineLoginRefusesWrongPasswordAndBadFiles()
        {
            ProgramDomain.Run(_dir, ExportAuthorisationFile);
            ProgramDomain.Run(_dir, () =>
            {
                Paths.UserInfoFile = Path.Combine(Dir, "alriZoUsers.dat");
                string md5 = EncrytionUser.GetMD5(AidePassword);
                // A wrong password, a missing file and a file that is not an authorisation file
                // all give -1, and the default user stays in place.
                Assert.Equal(-1, UserManager.Login("aide", EncrytionUser.GetMD5("wrong"), AuthorisationFile));
                Assert.Equal(-1, UserManager.Login("aide", md5, Path.Combine(Dir, "missing.alrizo")));
                string garbage = Path.Combine(Dir, "garbage.alrizo");
                File.WriteAllText(garbage, "not an authorisation file");
                Assert.Equal(-1, UserManager.Login("aide", md5, garbage));
                Assert.Equal("default", Class_User.Nick);
                Assert.False(Class_User.IsLogin);

                // A short record in an authorisation file leaves the logged-in user and the local user file alone.
                Assert.Equal(0, UserManager.Login("aide", md5, AuthorisationFile));
                string localFile = File.ReadAllText(Paths.UserInfoFile);
                string shortRecord = Path.Combine(Dir, "short.alrizo");
                // The record has three fields, fewer than a full user record, yet it is encrypted
                // in the same way as a real file.
                File.WriteAllText(shortRecord, EncrytionLicense.EncryptString("5|aide|" + md5 + ";"), Encoding.UTF8);
                Assert.Equal(-1, UserManager.Login("aide", md5, shortRecord));
                Assert.Equal(localFile, File.ReadAllText(Paths.UserInfoFile));
                Assert.Equal("aide", Class_User.Nick);

                // Reading the file again lists its users once, not once per reading.
                UserManager.ReadEmpowerUserList(AuthorisationFile);
                // The first call exists only to make a doubled list show up. The file holds two
                // users however many times it is read.
                Assert.Equal(2, UserManager.ReadEmpowerUserList(AuthorisationFile).Count);
            });
        }

        /// <summary>导出资源的教师（已登录）为助教写授权文件（winProductExport 的做法）。</summary>
        private static void ExportAuthorisationFile()
        {
            // The exporting teacher must be logged in, with the same UserKey form as the aide.
            Class_User.UID = 3;
            Class_User.Nick = "teacher";
            Class_User.Passwrod = EncrytionUser.GetMD5("teacher-pass");
            Class_User.IsLogin = true;
            Class_User.UserKey = "teacher" + Class_User.Passwrod.Substring(0, 6);
            Class_User.UserAuthority = ",3,14,";
            Class_User.kindergarten = "Sunflower";
            UserModel aide = new UserModel();
            aide.UID = 5;
            aide.Nick = "aide";
            aide.Passwrod = EncrytionUser.GetMD5(AidePassword);
            aide.UserKey = "aide" + aide.Passwrod.Substring(0, 6);
            aide.UserAuthority = ",3,";
            aide.kindergarten = "Sunflower";
            UserManager.WriteEmpowerUserList(new List<UserModel> { aide }, Dir);
            Assert.True(File.Exists(AuthorisationFile));
        }

        /// <summary>另一台电脑上，助教用授权文件离线登录（winUserLogin.UserUnderlineLogin 的调用）。</summary>
        private static void LoginAideOffline()
        {
            Paths.UserInfoFile = Path.Combine(Dir, "alriZoUsers.dat");
            string md5 = EncrytionUser.GetMD5(AidePassword);
            // The MD5 is passed in upper case. Login must compare the hash without regard to case.
            Assert.Equal(0, UserManager.Login("aide", md5.ToUpperInvariant(), AuthorisationFile));
            Assert.Equal(5, Class_User.UID);
            Assert.Equal("aide", Class_User.Nick);
            Assert.True(Class_User.IsLogin);
            Assert.Equal("aide" + md5.Substring(0, 6), Class_User.UserKey);
            Assert.Equal(",3,", Class_User.UserAuthority);
            // A successful offline login writes the local user file. The last-user test reads that
            // file in a later run.
            Assert.True(File.Exists(Paths.UserInfoFile));
        }

        // ---- 任务 3：上次用户与注销 ----

        [Fact]
        public void LastUserIsRestoredAndLogoutFallsBackToDefault()
        {
            ProgramDomain.Run(_dir, ExportAuthorisationFile);
            ProgramDomain.Run(_dir, LoginAideOffline);
            ProgramDomain.Run(_dir, () =>
            {
                Paths.UserInfoFile = Path.Combine(Dir, "alriZoUsers.dat");
                // GetLastLoginUser restores the whole Class_User (UID, login state, key) from the
                // local user file, not only the name.
                Assert.Equal("aide", UserManager.GetLastLoginUser());
                Assert.Equal(5, Class_User.UID);
                Assert.True(Class_User.IsLogin);
                Assert.Equal("aide" + EncrytionUser.GetMD5(AidePassword).Substring(0, 6), Class_User.UserKey);
                UserManager.LogoutUser(Class_User.UID);
                Assert.Equal("default", Class_User.Nick);
                Assert.False(Class_User.IsLogin);
            });
            ProgramDomain.Run(_dir, () =>
            {
                Paths.UserInfoFile = Path.Combine(Dir, "alriZoUsers.dat");
                // Logout is persisted: a fresh run that reads the same user file finds "default".
                Assert.Equal("default", UserManager.GetLastLoginUser());
            });
        }

        // ---- 依赖的规则 ----

        [Fact]
        public void SpellingsOfOneMeaningShareOneValue()
        {
            Assert.Equal(CustomMsgEnum.MsgBtn.BtnOk, CustomMsgEnum.MsgBtn.btnOk);
            Assert.Equal(CustomMsgEnum.MsgBtn.BtnOk, CustomMsgEnum.MsgBtn.btnOK);
            Assert.Equal(CustomMsgEnum.MsgBtn.BtnOk, (CustomMsgEnum.MsgBtn)0);
            Assert.Equal(CustomMsgEnum.MsgBtn.OKCancel, CustomMsgEnum.MsgBtn.btnOKCancel);
            Assert.Equal(CustomMsgEnum.MsgBtn.OKCancel, CustomMsgEnum.MsgBtn.YesNo);
            Assert.Equal(CustomMsgEnum.MsgResult.OK, CustomMsgEnum.MsgResult.btnOK);
            Assert.Equal(CustomMsgEnum.MsgResult.OK, CustomMsgEnum.MsgResult.Yes);
            Assert.Equal(CustomMsgEnum.MsgResult.Cancel, CustomMsgEnum.MsgResult.btnClose);
            Assert.NotEqual(CustomMsgEnum.MsgResult.OK, CustomMsgEnum.MsgResult.Cancel);

            Assert.Equal(ItemStateEnum.ItemState.Init, ItemStateEnum.ItemState.Initialized);
            Assert.Equal(ItemStateEnum.ItemState.Download, ItemStateEnum.ItemState.Downloadding);
            Assert.Equal(ItemStateEnum.ItemState.Download, ItemStateEnum.ItemState.DOWNLOADING);
            Assert.Equal(ItemStateEnum.ItemState.Download, ItemStateEnum.ItemState.Downloading);
            Assert.Equal(ItemStateEnum.ItemState.Update, ItemStateEnum.ItemState.UpDating);
            Assert.Equal(ItemStateEnum.ItemState.Delete, ItemStateEnum.ItemState.Deleting);
            Assert.Equal(UIListTypeEnum.UIType.LocalIndex, UIListTypeEnum.UIType.Local);
            Assert.Equal(UIListTypeEnum.UIType.SpecialUI, UIListTypeEnum.UIType.StateFile);
            Assert.Equal(FileSourceEnum.FileSource.AWEATHER_COM, FileSourceEnum.FileSource.LocalResource);

            // The offline check's -1 reads as a wrong password; a pack is queued only on Success.
            Assert.Equal(Class_ServiceEnum.WebState.AccPassWordIncorrect, (Class_ServiceEnum.WebState)(-1));
            // The two spellings are one value, so a check against either one accepts the same
            // result.
            Assert.Equal(Class_ServiceEnum.WebState.Success, Class_ServiceEnum.WebState.DBOpSucceed);
            Assert.Equal(Class_ServiceEnum.WebState.DBFailed, Class_ServiceEnum.WebState.DbFailed);
        }

        [Fact]
        public void FileEncryptionRoundTripsAndRefusesAWrongKey()
        {
            string plain = Path.Combine(_dir, "lesson.mp4");
            // 70000 bytes from a fixed seed, so the content is the same on every run.
            byte[] content = new byte[70000];
            new Random(7).NextBytes(content);
            File.WriteAllBytes(plain, content);
            string encrypted = plain + ".alrizo";
            EncrytionFile.EncryptFile(plain, encrypted, "aide123456");
            // Encryption writes a new file and leaves the plain file in place.
            Assert.True(File.Exists(plain));
            Assert.NotEqual(content, File.ReadAllBytes(encrypted));

            Assert.True(EncrytionFile.CheckDecryptFile(encrypted, "aide123456"));
            string back = Path.Combine(_dir, "back.mp4");
            Assert.Equal(back, EncrytionFile.DecryptFile(encrypted, back, "aide123456"));
            Assert.Equal(content, File.ReadAllBytes(back));

            Assert.False(EncrytionFile.CheckDecryptFile(encrypted, "other123456"));
            string wrong = Path.Combine(_dir, "wrong.mp4");
            // A wrong key gives "" and must not leave a partly written output file.
            Assert.Equal("", EncrytionFile.DecryptFile(encrypted, wrong, "other123456"));
            Assert.False(File.Exists(wrong));
        }

        [Fact]
        public void ServiceProbeWantsHtml()
        {
            // A null address gives false without any request.
            Assert.False(BaseNet.RemoteAddressLimit(null));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            using (iYourServer.Server server = new iYourServer.Server(StandInServer.FreePort(), Path.Combine(bin, "data"), Path.Combine(bin, "www")))
            {
                // The server exists but is not started yet, so nothing is listening and both
                // probes give false.
                Assert.False(BaseNet.RemoteAddressLimit(server.ServiceUrl));
                Assert.False(CoreManager.RemoteAddressLimit(server.ServiceUrl));
                server.Start();
                Assert.True(BaseNet.RemoteAddressLimit(server.ServiceUrl));
                // Each answer is closed, so the connections to one server do not run out.
                for (int i = 0; i < 3; i++)
                    Assert.True(CoreManager.RemoteAddressLimit(server.ServiceUrl));
                // The server answers this address, but with XML, not HTML, so the probe gives
                // false.
                Assert.False(BaseNet.RemoteAddressLimit(server.Prefix + "staticback/resource/alriZo/update.xml"));
            }
        }

        // ---- 运行方式 ----

        private static string AuthorisationFile
        {
            get { return Path.Combine(Dir, "授权文件.alrizo"); }
        }

        private static string Dir
        {
            // Each step runs in its own domain as a static method with no test instance, so the
            // directory comes in through domain data.
            get { return (string)AppDomain.CurrentDomain.GetData("dir"); }
        }

        private static void Return(string value)
        {
            // A step's statics disappear with its domain, so the result goes back through domain
            // data.
            AppDomain.CurrentDomain.SetData("result", value);
        }
    }
}
