/*
 * Packs a set of resource folders, plus the special-list data file, into a ZIP archive. ZipFile
 * creates the target file and its ZipOutputStream and passes them to ZipExes. ZipExes adds the
 * data file at the archive root, creating it first if it is absent, and then walks each listed
 * folder through ZipSetp. ZipSetp recurses into subfolders and writes each file as one entry with
 * its CRC. Files with the encrypted extension are decrypted with the user key and re-encrypted
 * with a package key before being read, then restored from a backup. The stream and the file close
 * when ZipFile's using blocks end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using alriZo.ViewModel.Common;
using alriZo.Base;
using alriZo.Model;
using alriZo.Common;
using alriZo.Common.Security;

namespace alriZo.ViewModel
{
   public class ZipFolder
   {
       /// <summary>
       /// ZIP压缩
       /// </summary>
       /// <param name="fileNames">需要压缩的目录</param>
       /// <param name="pathall">压缩的路径目录</param>
       /// <param name="zipedFile">压缩的目标文件</param>
       public static void ZipFile(List<FileInfo> fileNames,string pathall, string zipedFile)
        {        
            using (FileStream ZipFile = File.Create(zipedFile))
            {
                using (ZipOutputStream ZipStream = new ZipOutputStream(ZipFile))
                {
                    ZipExes(fileNames,pathall, ZipStream,zipedFile);
                }
            }          
        }

        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="DirectoryList">压缩的目录</param>
        /// <param name="pathall">压缩的原目录</param>
        /// <param name="s">压缩文件输出流</param>
        /// <param name="zipedFile">压缩的目标文件</param>
        private static void ZipExes(List<FileInfo> DirectoryList,string pathall, ZipOutputStream s, string zipedFile)
        {
            // Example: with a data folder of D:\data this is D:\data\SpecialList_2.0.dat. It is
            // stored as the entry SpecialList_2.0.dat, since ZipSetp1 is called with an empty
            // parent path.
            string flileName = Paths.DataFolder + "\\SpecialList_2.0.dat";
            CreateDAT creatdat;
            if (!System.IO.File.Exists(flileName))
            {
                creatdat = new CreateDAT();
                creatdat.ExeDATX(flileName);
            }
            if (System.IO.File.Exists(flileName))
            {
                string root = "";
                if (flileName != null && flileName != "")
                {
                    root += flileName.Substring(flileName.LastIndexOf("\\") + 1);
                    root += "\\";
                    ZipSetp1(flileName, s, "");
                }
            }
            foreach (FileInfo item in DirectoryList)
            {
                // A listed item is packed only if appending it to pathall names an existing
                // directory; anything else is skipped.
                string path = pathall + item;
                if (Directory.Exists(path))
                {
                    string root = "";
                    if (path != null && path != "")
                    {
                        // Example: D:\pack\Res gives the entry prefix Res\, so its files become
                        // entries such as Res\a.dat.
                        root += path.Substring(path.LastIndexOf("\\") + 1);
                        root += "\\";
                        ZipSetp(path, s, root);
                    }
                }
            }
        }


        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="file">需要压缩的文件</param>
        /// <param name="s">压缩文件输出流</param>
        /// <param name="parentPath">压缩文件目录</param>
        private static void ZipSetp1(string file, ZipOutputStream s, string parentPath)
        {
            Crc32 crc32 = new Crc32();

            using (FileStream fs = File.OpenRead(file))
            {
                // The whole file is read into one buffer so that its CRC and size can be set on
                // the entry before the data is written.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                string strFile = string.Empty;
                strFile = parentPath + file.Substring(file.LastIndexOf("\\") + 1);
                ZipEntry entry = new ZipEntry(strFile);
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;
                fs.Close();
                crc32.Reset();
                crc32.Update(buffer);
                entry.Crc = crc32.Value;
                s.PutNextEntry(entry);
                s.Write(buffer, 0, buffer.Length);
            }
        }
       private static void ZipSetp(string strDirectory, ZipOutputStream s, string parentPath)
        {
            if (strDirectory[strDirectory.Length - 1] != Path.DirectorySeparatorChar)
            {
                strDirectory += Path.DirectorySeparatorChar;
            }
            Crc32 crc32 = new Crc32();
            string[] filenames = Directory.GetFileSystemEntries(strDirectory);
            string strFileTarPath = string.Empty;
            foreach (string file in filenames)//打包结构
            {
                if (Directory.Exists(file))//资源文件夹 
                {
                    // Each subfolder level adds its name and a backslash, so nested entries keep
                    // the folder layout, for example Res\sub\b.dat.
                    string pPath = parentPath;
                    pPath += Path.GetFileName(file);
                    pPath += "\\";
                    ZipSetp(file, s, pPath);
                }
                else
                {
                    string strTarFileName = parentPath + Path.GetFileName(file);
        
                    // Downloaded files end in ".alrizo"; any casing is re-encrypted.
                    if (Path.GetExtension(strTarFileName).Equals(EncriptedFileExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        if (File.Exists(file))
                        {
                            // Keeps the user-key encrypted copy so it can be put back once the
                            // entry has been written.
                            File.Copy(file, file + ".tmp", true);
                        }
                        // Decrypts with the user's key into the path without the extension,
                        // deletes the original, re-encrypts the result under the package key and
                        // removes the plain copy. The entry below is then read from the original
                        // path.
                        string strHead = EncrytionFile.DecryptFile(file, GetFileFullPath(file), Class_User.UserKey);
                        File.Delete(file);
                        strFileTarPath = strHead + ".alrizo";
                        EncrytionFile.EncryptFile(strHead, strFileTarPath, "PACKAGE_KEY_PLACEHOLDER");
                        File.Delete(strHead);
                    }
                    using (FileStream fs = File.OpenRead(file))
                    {
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        ZipEntry entry = new ZipEntry(strTarFileName);
                        entry.DateTime = DateTime.Now;
                        entry.Size = fs.Length;
                        fs.Close();
                        crc32.Reset();
                        crc32.Update(buffer);
                        entry.Crc = crc32.Value;
                        s.PutNextEntry(entry);
                        s.Write(buffer, 0, buffer.Length);
                    }
                    //更改为原来的文件

                    if (System.IO.Path.GetExtension(strTarFileName) == ".tmp")
                    {
                        if (System.IO.File.Exists(file + ".tmp"))
                        {
                            System.IO.File.Copy(file + ".tmp", file, true);
                        }
                    }
                    // When the file is present, restores the user-key version from the .tmp
                    // backup; the backup is then removed.
                    if (System.IO.Path.GetExtension(strTarFileName).Equals(EncriptedFileExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        if (System.IO.File.Exists(file))
                        {
                            System.IO.File.Copy(file + ".tmp", file, true);
                        }
                        System.IO.File.Delete(file + ".tmp");
                    }
                }
            }
        }
       /// <summary>
       /// Compared with OrdinalIgnoreCase, so the lowercase .alrizo name written during
       /// re-encryption also matches.
       /// </summary>
       public const String EncriptedFileExtension = ".alriZo";
       public static String GetFileFullPath(String encritpedFileFullPath)
       {
           // Strips the extension length, for example "C:\a\b.doc.alriZo" becomes "C:\a\b.doc".
           String fileFullPath = encritpedFileFullPath.Substring(0, encritpedFileFullPath.Length - EncriptedFileExtension.Length);
           return fileFullPath; 
       }
#region

        /// <summary>
        /// Keeps only characters whose code lies strictly between 19968 and 40869, a span that
        /// starts at the CJK ideograph block U+4E00. For example, "ab中c" gives "中", and a name with
        /// none of these characters gives an empty string.
        /// </summary>
        string GetName(string ystrname)
        {
            string strret = ystrname;
            string strFileName = "";
            int i = -1;
            for (int j = 0; j < strret.Length; j++)
            {
                i = Convert.ToInt32(strret[j]);
                if (i > 19968 && i < 40869)
                {
                    strFileName += strret[j].ToString();
                }
            }
            return strFileName;
        }
        #endregion

    }
}
