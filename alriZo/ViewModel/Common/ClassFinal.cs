/*
 * Imports special-topic data for the current user on a worker thread. Each supplied zip whose file
 * name matches a grade the user is authorised for is extracted into the user's 专题 folder, and an
 * extracted SpecialList_2.0.dat then replaces the user's own copy after the old one is moved to a
 * .bak file. The loaded list is pruned so only second-level nodes named in the user's allowed
 * catalogues remain, and "*****" tokens in the kept nodes, folders and files are rewritten to the
 * 专题 folder path. If loading, pruning or saving throws, the backup is moved back, and outcomes are
 * reported as text through the waitclose delegate. TypeHelper turns numeric grade and term codes
 * into the Chinese names used for zip files and labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using alriZo.Common.BaseInfo;
using alriZo.Model;
using alriZo.ViewModel.Local.List;

namespace alriZo.ViewModel.common
{
    public class ClassFinal
    {
        #region 创建多线程
        /// <summary>
        /// Both paths are computed once, when the instance is created, from the current data folder
        /// and user nick; folderpath is the 专题 subfolder of userpath and is where zips are
        /// extracted.
        /// </summary>
        private string userpath = System.IO.Path.Combine(new string[] { Settings.Current.DataFolder, Class_User.Nick });
        private string folderpath = System.IO.Path.Combine(System.IO.Path.Combine(Settings.Current.DataFolder, Class_User.Nick), "专题");
        public delegate void WaitWinClose(string strmsg);
        /// <summary>
        /// Receives each status text; ImportSpecialFiles calls it directly from the worker thread,
        /// not the UI thread, so it must be assigned before an import starts.
        /// </summary>
        public WaitWinClose waitclose;
        /// <summary>
        /// Starts a new foreground thread per call and returns at once; the list of zip paths
        /// travels as the thread's object argument, and results arrive only through waitclose.
        /// </summary>
        public void CreateThread(List<string> originsource)
        {
            Thread th = new Thread(ImportSpecialFiles) { Priority = ThreadPriority.AboveNormal };
            th.Start(originsource);
        }

        /// <summary>
        /// 解压有权限的专题文件，并合并到用户的专题文件
        /// </summary>
        /// <param name="obsource"></param>
        private void ImportSpecialFiles(object obsource)
        {
            // The argument is the List<string> of zip paths passed by CreateThread; with an empty
            // list nothing happens and waitclose is not called.
            var originsource = obsource as List<string>;
            //获得当前用户权限
            if (originsource.Count > 0)
            {
                // UserAuthority is a comma-separated list of numeric codes, e.g. "4,9"; after
                // Split it becomes ["4","9"], which selects both the zip names in Decompressed and
                // the catalogue names from GetCataloge.
                string strAuthority = Class_User.UserAuthority.Trim();
                ////解压出来的dat文件
                string strSpecial_File = Path.Combine(folderpath, "SpecialList_2.0.dat");
                ////安装dat文件地址
                string strSpecial_FileLoc = Path.Combine(Settings.Current.DataFolder, "SpecialList_2.0.dat");
                ////用户官方的专题文件
                string strOld_Special_File = Path.Combine(userpath, "SpecialList_2.0.dat");
                ////用户官方的专题文件备份
                string strSpecial_bak = Path.Combine(userpath, "SpecialList_2.0.bak");
                ////创建一个专题对象，用来获得专题文件对象


                SpecialList varSpecialList = new SpecialList();
                //用来获得当前用户所有权限，格式【1，2，3】,通用教师用书对应1
                List<string> ListAuthority = strAuthority.Split(',').ToList();
                //获得权限name
                var allowedCatalogs = GetCataloge(ListAuthority);
                /////有权限才能解压文件

                if (ListAuthority.Count > 0)
                {
                    //解压当前用户有权限的压缩包
                    foreach (var item in originsource)
                    {
                        // A zip is extracted only if its file name matches a permitted grade; zips
                        // outside the authority are skipped without a message.
                        Decompressed(item, folderpath, ListAuthority);
                    }

                    // The merge runs only when a SpecialList_2.0.dat has appeared in the 专题
                    // folder; otherwise the import is reported as an unsuitable file.
                    if (File.Exists(strSpecial_File))
                    {
                        // Any older backup is deleted first because File.Move throws when the
                        // destination exists; the user's current list then becomes the backup, and
                        // the extracted file takes its name.
                        if (File.Exists(strSpecial_bak))
                        {
                            File.Delete(strSpecial_bak);
                        }
                        if (File.Exists(strOld_Special_File))
                        {
                            File.Move(strOld_Special_File, strSpecial_bak);
                        }
                        File.Move(strSpecial_File, strOld_Special_File);
                        // From here on a failure is recoverable: the catch puts the backup back
                        // over the user's file.
                        try
                        {
                            //加载专题文件中所有的章节
                            varSpecialList.Load();
                            // Nodes are the top-level entries; the filter below looks at their
                            // direct children only, while deeper levels are handled by
                            // ReplaceNodePaths.
                            var varNodes = varSpecialList.Nodes;

                            if (varNodes.Count > 0)
                            {
                                foreach (var item in varNodes)
                                {
                                    // Nodes to drop are gathered first and removed after the inner
                                    // loop, so item.Nodes is not changed while it is being
                                    // enumerated.
                                    var varListnode = new List<Local.Data.Class_Node>();
                                    //判断第二级的章节是否属于权限目录,不属于就移除章节
                                    foreach (var itemnode in item.Nodes)
                                    {
                                        //通过章节名字来判断是否移除
                                        if (allowedCatalogs.Contains(itemnode.NodeName))
                                        {
                                            // A second-level node whose name is an allowed
                                            // catalogue is kept and has its paths rewritten
                                            // recursively; e.g. with authority "4,9" nodes named
                                            // 教师指导用书, 小班 and 大班 are kept and one named 中班 is
                                            // dropped.
                                            ReplaceNodePaths(itemnode, folderpath);
                                        }
                                        else
                                        {
                                            varListnode.Add(itemnode);
                                        }
                                    }
                                    foreach (var itemnewnode in varListnode)
                                    {
                                        item.Nodes.Remove(itemnewnode);
                                    }
                                }

                            }

                            // Saving sits inside the try so a failed write also restores the
                            // backup; only after a successful save is the backup deleted and
                            // success reported.
                            varSpecialList.Save();
                            RemoveBak(strSpecial_File, strSpecial_bak);
                        }
                        catch (Exception)
                        {
                            // Without a backup (the user had no list before the import) nothing is
                            // restored and the imported file stays in place.
                            if (File.Exists(strSpecial_bak))
                            {
                                // The failed file is deleted first so the move back does not hit
                                // an existing destination.
                                if (File.Exists(strOld_Special_File))
                                {
                                    File.Delete(strOld_Special_File);
                                }
                                File.Move(strSpecial_bak, strOld_Special_File);
                            }
                            waitclose("\n导入过程发生错误！！！");
                        }

                    }
                    else
                    {
                        waitclose("\n导入文件不符合以下标准！！！\r\n(该文件必须是东方之星专题文件)");
                    }

                }
                else
                {
                    waitclose("\n 权限不足，请联系管理员！！！");
                }
            }
          
           

        }

        /// <summary>
        /// Walks a kept node depth-first: rewrites its files' ItemLocation, prunes or rewrites its
        /// folders through ShouldRemoveFolder, then recurses into child nodes with the same base
        /// path.
        /// </summary>
        private void ReplaceNodePaths(Local.Data.Class_Node item, string rpath)
        {
            if (item.Files.Count > 0)
            {
                foreach (Local.Data.Class_File file in item.Files)
                {
                    if (file.ItemLocation != null)
                    {
                        // Every occurrence of the token is replaced, e.g. "*****\a.alrizo" with
                        // rpath "C:\x\专题" becomes "C:\x\专题\a.alrizo".
                        file.ItemLocation = file.ItemLocation.Replace("*****", rpath);
                    }
                }
            }
            if (item.Folders.Count > 0)
            {
                // Folders to remove are collected during the loop and removed afterwards, so the
                // collection is not modified while enumerated.
                List<Local.Data.Class_Folder> varListFolder = new List<Local.Data.Class_Folder>();
                foreach (Local.Data.Class_Folder folder_item in item.Folders)
                {
                    // ShouldRemoveFolder both decides and, for folders it keeps, rewrites their
                    // paths as a side effect.
                    if (ShouldRemoveFolder(folder_item, rpath))
                    {
                        varListFolder.Add(folder_item);
                    }
                }
                foreach (var item1 in varListFolder)
                {
                    item.Folders.Remove(item1);
                }
            }
            if (item.Nodes.Count > 0)
            {
                foreach (Local.Data.Class_Node itemnode in item.Nodes)
                {
                    ReplaceNodePaths(itemnode, rpath);
                }
            }
        }

        /// <summary>
        /// 判断是否需要移除，不需要移除的就替换路径
        /// </summary>
        /// <param name="_folder_item"></param>
        /// <param name="rpath"></param>
        /// <returns></returns>
        private bool ShouldRemoveFolder(Local.Data.Class_Folder _folder_item, string rpath)
        {
            // Only profile folders can be removed: one is kept when a subdirectory named like its
            // ItemName exists in the 专题 folder, i.e. when extraction produced it; non-profile
            // folders are always kept.
            if (_folder_item.IsProfile)
            {
                // LocalFiles rescans the 专题 folder on each call, and Contains compares bare
                // directory names with ordinary case-sensitive string equality.
                if (LocalFiles(folderpath).Contains(_folder_item.ItemName))
                {
                    ReplaceFolderPaths(_folder_item, rpath);

                }
                else
                {
                    return true;
                }
            }
            else
            {
                ReplaceFolderPaths(_folder_item, rpath);
            }
            return false;
        }
        /// <summary>
        /// 替换图标，路径等
        /// </summary>
        /// <param name="_folder_item"></param>
        /// <param name="rpath"></param>
        private void ReplaceFolderPaths(Local.Data.Class_Folder _folder_item, string rpath)
        {
            // Rewrites the token in the icon and in each file's FileLocation, then checks
            // sub-folders through ShouldRemoveFolder, which recurses back here for the ones it
            // keeps.
            if (_folder_item.IconLocation != null)
            {
                _folder_item.IconLocation = _folder_item.IconLocation.Replace("*****", rpath);
            }
            if (_folder_item.Files.Count > 0)
            {
                foreach (Local.Data.Class_File file in _folder_item.Files)
                {
                    if (file.FileLocation != null)
                    {
                        file.FileLocation = file.FileLocation.Replace("*****", rpath);
                    }
                }
            }
            if (_folder_item.Folders.Count > 0)
            {
                // An index loop is used because folders are removed in place; after a removal i
                // steps back so the folder shifted into slot i is still tested, e.g. removing B
                // from [A, B, C] at i = 1 leaves [A, C] and i returns to 1 to test C.
                for (int i = 0; i < _folder_item.Folders.Count; i++)
                {
                    if (ShouldRemoveFolder(_folder_item.Folders[i], rpath))
                    {
                        _folder_item.Folders.Remove(_folder_item.Folders[i]);
                        i--;
                    }
                }
            }
        }


        /// <summary>
        /// 发送成功的消息
        /// </summary>
        /// <param name="strSpecial_File"></param>
        /// <param name="strSpecial_bak"></param>
        private void RemoveBak(string strSpecial_File, string strSpecial_bak)
        {
            // Called only after a successful save, when the backup is no longer needed; success is
            // then reported through waitclose.
            if (File.Exists(strSpecial_bak))
            {
                File.Delete(strSpecial_bak);
            }
            waitclose("导入成功！！！");
        }
        #endregion


        /// <summary>
        /// Extracts one zip into folderpath only when its file name equals a zip name derived from
        /// the user's authority codes; the directory is created first so extraction and later
        /// LocalFiles scans have a target.
        /// </summary>
        private void Decompressed(string originsource, string folderpath, List<string> listAuthority)
        {
            //////【1】=====查看当前用户的权限=====//////
            List<string> Listzip = new List<string>();
            //判断是否存在专题文件夹
            if (!Directory.Exists(folderpath))
                Directory.CreateDirectory(folderpath);

            //////【2】=====由权限获得可解压的ZIP文件名=====//////
            //1.【获得ZIP文件名】//通过年级ID获得ZIP包的名字
            string strZipName;
            // Each non-empty code goes through Convert.ToInt32, so a non-numeric code throws; e.g.
            // "4" gives "小班上学期.zip" and a code outside 2 to 11, such as "1", gives "通用.zip".
            foreach (var item in listAuthority)
            {
                if (item != "")
                {
                    strZipName = TypeHelper.GetUserTypeALL(Convert.ToInt32(item)) + ".zip";
                    Listzip.Add(strZipName);
                }

            }

            //2【判断】
            if (Listzip.Count > 0)
            {
                //判断当前文件是否在权限内，在的话就进行解压文件
                if (Listzip.Contains(Path.GetFileName(originsource)))
                {
                    //////【3】=====解压缩指定年级的数据到本地用户专题文件夹=====//////
                    if (!Class_UpVer.DeCompressiZip(originsource, folderpath))
                        return;
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 获得本地专题文件存在的所有Name
        /// </summary>
        /// <param name="folderpath"></param>
        /// <returns></returns>
        private string[] LocalFiles(string folderpath)
        {
            // Returns only the last path segment of each immediate subdirectory, e.g. "C:\x\专题\小班"
            // gives "小班"; nested folders are not scanned.
            string[] Temps = Directory.GetDirectories(folderpath);
            string[] intTemp = new string[Temps.Length];
            for (int i = 0; i < Temps.Length; i++)
            {
                intTemp[i] = Path.GetFileName(Temps[i]);
            }
            return intTemp;
        }


        /// <summary>
        /// Maps authority codes to catalogue node names: 教师指导用书 is always allowed, and a grade is
        /// allowed if either of its two term codes is present, e.g. ["2","7"] gives 教师指导用书, 托班 and
        /// 中班.
        /// </summary>
        private static List<string> GetCataloge(List<string> varListAuthority)
        {
            List<string> div = new List<string>();
            div.Add("教师指导用书");
            if (varListAuthority.Contains("2") || varListAuthority.Contains("3"))
                div.Add("托班");
            if (varListAuthority.Contains("4") || varListAuthority.Contains("5"))
                div.Add("小班");
            if (varListAuthority.Contains("6") || varListAuthority.Contains("7"))
                div.Add("中班");
            if (varListAuthority.Contains("8") || varListAuthority.Contains("9"))
                div.Add("大班");
            if (varListAuthority.Contains("10") || varListAuthority.Contains("11"))
                div.Add("大大班");
            return div;
        }
    }

    public class TypeHelper
    {
        /// <summary>
        /// 由年级得到对应的分类
        /// </summary>
        /// <param name="YClass"></param>
        /// <returns></returns>
        public static string GetClass(string YClass)
        {
            // Looks only at the entries between the first and the last comma-separated part, which
            // suits a string framed by commas, and a later match overwrites an earlier one; e.g.
            // ",2,5," splits into ["", "2", "5", ""], i runs over 1 and 2, and the result is ",4",
            // while no match returns an empty string.
            string result = string.Empty;
            string[] splips = YClass.Split(',');

            if (splips.Length > 0)
            {
                for (int i = 1; i < splips.Length - 1; i++)
                {
                    string splip = splips[i].ToString();
                    if (splip == "2" || splip == "3")
                    {
                        result = ",2";
                    }
                    if (splip == "4" || splip == "5")
                    {
                        result = ",4";
                    }
                    if (splip == "6" || splip == "7")
                    {
                        result = ",6";
                    }
                    if (splip == "8" || splip == "9")
                    {
                        result = ",8";
                    }
                    if (splip == "10" || splip == "11")
                    {
                        result = ",10";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the base name of a grade's zip file: codes 2 to 11 alternate between first and
        /// second term of each grade, and any other value falls back to 通用.
        /// </summary>
        public static string GetUserTypeALL(int typekeid)
        {
            switch (typekeid)
            {
                case 2:
                    return "托班上学期";
                case 3:
                    return "托班下学期";
                case 4:
                    return "小班上学期";
                case 5:
                    return "小班下学期";
                case 6:
                    return "中班上学期";
                case 7:
                    return "中班下学期";
                case 8:
                    return "大班上学期";
                case 9:
                    return "大班下学期";
                case 10:
                    return "大大班上学期";
                case 11:
                    return "大大班下学期";
                default:
                    return "通用";
            }
        }

        /// <summary>
        /// Codes 200 to 204 map to grade names; any other code maps to 通用.
        /// </summary>
        public static string GetTypeName(int typeid)
        {
            switch (typeid)
            {
                case 200:
                    return "托班";
                case 201:
                    return "小班";
                case 202:
                    return "中班";
                case 203:
                    return "大班";
                case 204:
                    return "大大班";
                default:
                    return "通用";
            }
        }

        /// <summary>
        /// 301 and 302 are the two terms; any other code means the whole year.
        /// </summary>
        public static string GetTypesxName(int typesxid)
        {
            switch (typesxid)
            {
                case 301:
                    return "上学期";
                case 302:
                    return "下学期";
                default:
                    return "全学期";
            }
        }

    }
}
