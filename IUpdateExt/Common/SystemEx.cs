/*
 * Appends a timestamped exception message to a log file in the user's application-data folder.
 */
using System;
using System.IO;
namespace IUpdateExt.Common
{
    public class SystemEx
    {
        /// <summary>
        /// 记录系统异常
        /// </summary>
        /// <param name="e">要处理的异常</param>
        public static void SsysSave(Exception e)
        {
            string _strError = string.Format("{0}发生系统异常。\r\n{1}\r\n\r\n", DateTime.Now, e.Message.ToString());
            string _strSysFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "systemexupdate.log");
            if (File.Exists(_strSysFilePath))
            {
                File.AppendAllText(_strSysFilePath, _strError);
            }
            else
            {
                File.Create(_strSysFilePath).Dispose();
                File.AppendAllText(_strSysFilePath, _strError);
            }
        }
    }
}
