/*
 * Runs a test body in a new application domain whose configuration file is the program's
 * alriZo.exe.config, so static state starts fresh. The temporary folder goes in as domain data and
 * the result comes back the same way.
 */
using System;
using Xunit;

namespace alriZo.Tests
{
    /// <summary>
    /// 在新的应用程序域中运行一步（如同程序的一次启动：静态状态重新开始，配置文件为程序的 alriZo.exe.config），失败时把异常带回。
    /// 测试的临时目录以 "dir" 传入，结果以 "result" 带回。
    /// </summary>
    internal static class ProgramDomain
    {
        public static string Run(string dir, CrossAppDomainDelegate body)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "alriZo.exe.config");
            AppDomain domain = AppDomain.CreateDomain("run", null, setup);
            try
            {
                domain.SetData("dir", dir);
                // Runner is serializable, so it is copied into the new domain and the body runs
                // there against that domain's statics.
                domain.DoCallBack(new Runner(body).Run);
                string error = domain.GetData("error") as string;
                // A failure comes back only as the exception text saved by Runner; the assertion
                // shows it as the message.
                Assert.True(error == null, error);
                return domain.GetData("result") as string;
            }
            finally
            {
                // Unloading in finally discards the domain's state even when the assertion throws.
                AppDomain.Unload(domain);
            }
        }

        [Serializable]
        private sealed class Runner
        {
            private readonly CrossAppDomainDelegate _body;

            public Runner(CrossAppDomainDelegate body) { _body = body; }

            /// <summary>
            /// Every exception is caught so the failure crosses back as a plain string under
            /// "error".
            /// </summary>
            public void Run()
            {
                try { _body(); }
                catch (Exception e) { AppDomain.CurrentDomain.SetData("error", e.ToString()); }
            }
        }
    }
}
