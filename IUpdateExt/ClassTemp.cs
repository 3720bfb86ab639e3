/*
 * Prepares the temporary download folder and creates the zip file that a server entry is
 * downloaded into. Any path that would land outside that folder is refused.
 */
using System;
using System.IO;
using IUpdateExt.Common;

namespace IUpdateExt
{
    public class ClassTemp
    {
        /// <summary>
        /// Creates the temp folder, or deletes the top-level files in it if it already exists;
        /// subfolders are left alone. Access denial is logged, and a message is shown only when not
        /// in automatic mode (Base_INI.IsAuto).
        /// </summary>
        public static void DirectoryCreate()
        {
            try
            {
                if (!Directory.Exists(ClassPath.tempdir))
                    Directory.CreateDirectory(ClassPath.tempdir);
                else
                {
                    var files = Directory.GetFiles(ClassPath.tempdir);
                    foreach (var file in files)
                        File.Delete(file);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                SystemEx.SsysSave(e);
                if (!Base_INI.IsAuto)
                    Class_Message.ShowDialog("没有权限操作文件！");
            }
        }

        /// <summary>
        /// The server name plus ".zip" is resolved to a full path first, so "..\x" becomes
        /// datapath\x.zip and is rejected. Null is also returned when the file already exists.
        /// </summary>
        public static FileStream FileCreate(ServerVersion varServerVersion)
        {
            string _strPath = Path.GetFullPath(Path.Combine(ClassPath.tempdir, varServerVersion.Name + ".zip"));
            FileStream _fileStream = null;
            if (!IsInsideTempDir(_strPath))
                return _fileStream;
            if (!File.Exists(_strPath))
                _fileStream = new FileStream(_strPath, FileMode.Create);
            return _fileStream;
        }

        private static bool IsInsideTempDir(string varstrFullPath)
        {
            // The trailing separator stops a sibling folder such as "temp2" from passing the
            // prefix test for "temp".
            string _strBase = Path.GetFullPath(ClassPath.tempdir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return varstrFullPath.StartsWith(_strBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
