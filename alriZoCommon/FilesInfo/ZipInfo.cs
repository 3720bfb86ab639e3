/*
 * Extracts every entry of a zip file beneath the target directory, overwriting existing files.
 * Each entry name is combined with the full target path. Names ending in a slash or backslash only
 * create that folder. File entries create their parent folders first, because ExtractToFile does
 * not create them. An unreadable zip throws to the caller.
 */
using System.IO;
using System.IO.Compression;

namespace alriZo.Common.FilesInfo
{
    /// <summary>
    /// 压缩包处理
    /// </summary>
    public static class ZipInfo
    {
        /// <summary>
        /// 解压 zip 文件到目标目录（覆盖已有文件）
        /// </summary>
        /// <param name="zipFile">zip 文件</param>
        /// <param name="targetDir">目标目录</param>
        public static void DeCompressionZip(string zipFile, string targetDir)
        {
            string root = Path.GetFullPath(targetDir);
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string dest = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(dest);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    entry.ExtractToFile(dest, true);
                }
            }
        }
    }
}
