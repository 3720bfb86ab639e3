/*
 * Opens documents and courseware with whatever program the shell associates with the file type.
 * Launched processes go into a static list so DisposeProcess can end them later. Each launch goes
 * through StartApplication, which stores a message in strLastException on failure and clears it on
 * success. WordView turns a failure into an exception carrying that message, while
 * PowerPointViewer returns false and leaves the message for the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace alriZo.Common
{
    /// <summary>
    /// 外部程序：用本机已安装的文字处理、演示程序打开文档和课件，记录启动的进程，主窗体关闭时结束它们
    /// </summary>
    public static class Class_ExistsApplication
    {
        /// <summary>
        /// 已启动的外部程序进程
        /// </summary>
        private static List<Process> processList = new List<Process>();

        /// <summary>
        /// 最后一次失败的提示文字
        /// </summary>
        public static string strLastException = string.Empty;

        /// <summary>
        /// 用文字处理程序（Word、WPS 等，按文件类型的关联）打开文档
        /// </summary>
        /// <param name="file">文档路径</param>
        public static void WordView(string file)
        {
            if (!StartApplication(file, "文档"))
                throw new Exception(strLastException);
        }

        /// <summary>
        /// 用演示程序（PowerPoint、WPS 演示等，按文件类型的关联）播放课件
        /// </summary>
        /// <param name="file">课件路径</param>
        /// <returns>T:已启动；F:失败，原因见 strLastException</returns>
        public static bool PowerPointViewer(string file)
        {
            return StartApplication(file, "课件");
        }

        /// <summary>
        /// 结束所有由此启动、仍在运行的外部程序
        /// </summary>
        public static void DisposeProcess()
        {
            // Each process gets its own try, so one failed kill doesn't stop the rest. The last
            // error message is kept, and the list is emptied regardless.
            foreach (Process p in processList)
            {
                try
                {
                    if (!p.HasExited)
                        p.Kill();
                    p.Dispose();
                }
                catch (Exception ex)
                {
                    strLastException = ex.Message;
                }
            }
            processList.Clear();
        }

        /// <summary>
        /// 按文件类型关联的程序打开文件，并记录进程
        /// </summary>
        private static bool StartApplication(string file, string kind)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(file);
                // UseShellExecute must be true for a document path to open through its file
                // association instead of being run as an executable.
                info.UseShellExecute = true;
                Process p = Process.Start(info);
                // 已在运行的程序接手打开时不返回新进程
                if (p != null)
                    processList.Add(p);
                strLastException = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                strLastException = string.Format("没有找到可以打开此{0}的程序：{1}", kind, ex.Message);
                return false;
            }
        }
    }
}
