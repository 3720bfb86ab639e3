/*
 * Thin wrappers over System.IO for files and directories that turn failures into a false return
 * instead of an exception. The delete methods treat a target that is already missing as success,
 * so true means the target no longer exists. The create methods succeed when the directory already
 * exists. CreateDirectory also hands back the combined path through its ref parameter.
 */
using System;
using System.IO;

namespace alriZo.Base
{
    /// <summary>
    /// 文件与目录的基本操作
    /// </summary>
    public static class BaseIO
    {
        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>T:存在；F:不存在</returns>
        public static bool IsExistFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>T:文件已不存在；F:删除失败</returns>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    // Clearing attributes first lets a read-only file be deleted, since
                    // File.Delete refuses read-only files.
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除目录及其下所有内容
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <returns>T:目录已不存在；F:删除失败</returns>
        public static bool DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // The recursive flag removes every file and subfolder. A read-only file inside
                    // still makes Delete throw, and that is reported as false.
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 取得文件名（含扩展名）
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>文件名</returns>
        public static string GetFileName(string path)
        {
            // Returns the part after the last directory separator, so a path ending in a separator
            // gives an empty string and null gives null.
            return Path.GetFileName(path);
        }

        /// <summary>
        /// 创建空文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>T:成功；F:失败</returns>
        public static bool CreateFile(string path)
        {
            try
            {
                string dir = Path.GetDirectoryName(path);
                // A bare file name has an empty directory part, so no folder is made and the file
                // is created in the current directory.
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // File.Create truncates an existing file to zero length. Close releases the handle
                // so the file can be opened again right away.
                File.Create(path).Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 创建下载目录（已存在则不创建）
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <returns>T:目录存在；F:创建失败</returns>
        public static bool CreateDLDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 在父目录下创建子目录
        /// </summary>
        /// <param name="name">子目录名称</param>
        /// <param name="parent">父目录</param>
        /// <param name="newPath">返回子目录的路径</param>
        /// <returns>T:目录存在；F:创建失败</returns>
        public static bool CreateDirectory(string name, string parent, ref string newPath)
        {
            try
            {
                // Path.Combine returns name alone when it is rooted. For example, combining D:\dl
                // with C:\x gives C:\x.
                string path = Path.Combine(parent, name);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                newPath = path;
                return true;
            }
            catch
            {
                // On failure newPath keeps whatever value the caller passed in.
                return false;
            }
        }
    }
}
