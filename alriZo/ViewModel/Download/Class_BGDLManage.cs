/*
 * Saves and restores resource-pack download state in a per-user folder and keeps the download and
 * finished panels in step with it. ReadData and WriteData walk the same five binary files under
 * StrDLRootPath in a fixed order. Reading rebuilds the working pack list from unfinished entries,
 * replays history records through BackFillDataBase and recreates panel controls. Writing pauses
 * packs, stops the workers, then saves and clears each collection. All state sits in static
 * members of Class_BGDLManageObject, some guarded by locks on the lists themselves, and panel
 * changes go through the WPF dispatcher. CreateResourcePackPath must run before either.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Windows;
using alriZo.Common.Security;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using alriZo.ViewModel.Local.List;
using alriZo.ViewModel.DownLoad;
using alriZo.ViewModel.Local.Info;
using alriZo.Download;
using alriZo.Servers;
using alriZo.Common;
using alriZo.Model;
using alriZo.Model.FilesInfo;
using belraNo;


namespace alriZo.ViewModel.Download
{

    //断点数据操作类
    public static class Class_BGDLManage{


        #region 对外方法
        /// <summary>
        /// Win32 open flags passed to _lopen: 2 asks for read/write access and 0x40 denies no
        /// sharing to others, so a failed open points to the file being held elsewhere or not being
        /// openable at all.
        /// </summary>
        public const int OF_READWRITE = 2;
        public const int OF_SHARE_DENY_NONE = 0x40;
        /// <summary>
        /// Value _lopen returns when it cannot open the file; ExistsFileRun compares against it.
        /// </summary>
        public static readonly System.IntPtr HFILE_ERROR = new System.IntPtr(-1);


        /// <summary>
        /// 这个方法打开某个特定的文件。
        /// 该方法和CreateFile比较类似
        /// </summary>
        /// <param name="lpPathName">要打开的文件的路径</param>
        /// <param name="iReadWrite">指明打开文件对文件的操作方式</param>
        /// <returns>返回打开文件的句柄</returns>
        [DllImport("kernel32.dll")]
        public static extern System.IntPtr _lopen(string lpPathName, int iReadWrite);

        /// <summary>
        /// 这个方法关闭一个文件句柄
        /// </summary>
        /// <param name="hObject">文件句柄</param>
        /// <returns>成功返回true,失败返回false</returns>
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(System.IntPtr hObject);

        /// <summary>
        /// Returns true when the file cannot be opened for read/write, which the delete loops in
        /// BackFillDataBase treat as the file still being busy; they sleep 200 ms and try again.
        /// False means the open worked, the probe handle is closed again, and File.Delete can
        /// proceed.
        /// </summary>
        private static bool ExistsFileRun(string varPath)
        {
            System.IntPtr vHandle = _lopen(varPath, OF_READWRITE | OF_SHARE_DENY_NONE);
            // The handle is closed before the check so a successful probe does not itself keep the
            // file open while the caller goes on to delete it.
            CloseHandle(vHandle);
            if (vHandle == HFILE_ERROR)
                return true;
            return false;
        }

        /*资源包状态*/
       public static string strStartResourcePackChildStatus = "下载中...";
       public static string strwaitResourcePackChildStatus = "等待中...";
       public static string strFinishResourcePackChildStatus = "完成"; 

        //创建或者加载资源包保存数据的目录
        public static void CreateResourcePackPath()
        {
            // Root for every .dat file below is DataFolder\Nick\ with a trailing backslash,
            // because the read and write methods append bare file names directly to it. Switching
            // users means calling this again before ReadData so that user's files are read.
            Class_BGDLManageObject.StrDLRootPath = Paths.DataFolder + @"\" + Class_User.Nick + @"\";
            // Creates the folder on first use for a user; the writes use FileMode.OpenOrCreate on
            // files inside it and need the directory to exist already.
            if (!Directory.Exists(Class_BGDLManageObject.StrDLRootPath))
                Directory.CreateDirectory(Class_BGDLManageObject.StrDLRootPath);
        }

        //读取数据
        public static bool ReadData()
        {
            // Loads in a fixed order: source data, then the saved child lists (which seed
            // MBGResourcePackList), icon jobs, history records with their backfill, and last the
            // front-end pack list that builds the panel controls. The first step that returns
            // false stops the chain, ReadData returns false and the later files stay unread.
            try
            {
                if (!ReadResourcePackSourceData())
                    return false;

                if (!ReadResourcePackChildListCauseData())
                    return false;

                if (!ReadResourcePackIconCauseData())
                    return false;

                if (!ReadResourcePackHistoryRecord())
                    return false;

                if (!ReadResourcePackFGCauseData())
                    return false;
            }
            catch (Exception error)
            {
                // An exception thrown here is only recorded; control falls through and the method
                // returns true, so callers see false only when one of the read steps reports
                // failure itself.
                Class_BGDLManageObject.StrLastException = error.ToString();
            }
            return true;
        }


        //写入数据
        public static bool WriteData()
        {
            // Saving tears the in-memory state down: each write step clears its collection after
            // serializing it and the panels are emptied at the end, so after WriteData the manager
            // holds no packs until ReadData runs again.
            try
            {
                // First pauses every front-end download pack through
                // EditResourcePackDLStatus(false) and asks the three workers to stop, before any
                // list is serialized.
                DownLoandWorkingStop();

                // Same order as ReadData. A step returning false skips the rest, so later files
                // keep their earlier contents and their collections and the panels are not
                // cleared.
                if (!WriteResourcePackSourceData())
                    return false;

                if (!WriteResourcePackChildListCauseData())
                    return false;

                if (!WriteResourcePackIconCauseData())
                    return false;

                if (!WriteResourcePackHistoryRecord())
                    return false;

                if (!WriteResourcePackFGCauseData())
                    return false;


                // Only the wrapper lists and panel children are cleared here; the front-end pack
                // list was already replaced with an empty one by WriteResourcePackFGCauseData.
                Class_BGDLManageObject.ListFGUcResourcePackDownLoadExpander.Clear();
                Class_BGDLManageObject.ListFGUcResourcePackFinishExpander.Clear();
                Class_BGDLManageObject.ODLUIManageObject.ResourcePackFinishList.StaFinishPanel.Children.Clear();
                Class_BGDLManageObject.ODLUIManageObject.ResourcePackDownLoadList.StaDownLoadPanel.Children.Clear();

            }
            catch (Exception error)
            {
                // Recorded only; as in ReadData, the method still returns true after this.
                Class_BGDLManageObject.StrLastException = error.ToString();
            }
            return true;
        }


        #region 视图层逻辑处理方法

        /// <summary>
        /// Restores the front-end pack list and builds one panel control per pack: a download
        /// expander for each entry in DResourcePackList and a finished expander for each in
        /// FResourcePackList. The deserialized list replaces the current one outright. A missing
        /// file is not an error and returns true; a failure returns false without setting
        /// StrLastException.
        /// </summary>
        public static bool ReadResourcePackFGCauseData()
        {
            try
            {
                if (File.Exists(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackFGCauseData.dat"))
                {
                    FileStream vFileReadResourcePackFGCauseData = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackFGCauseData.dat", FileMode.Open);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList = (Class_FGResourcePackList)vBinaryFormatter.Deserialize(vFileReadResourcePackFGCauseData);
                    vFileReadResourcePackFGCauseData.Close();

                    // 只为读入的资源包建立控件（本次运行中加入的资源包已有控件）
                    foreach (Class_FGResourcePack DResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList)
                    {
                        // Assigning the icon path to itself sends the value back through the
                        // property setter; BinaryFormatter restores fields directly without
                        // calling setters, so this is where any setter work runs for the freshly
                        // read object.
                        DResourcePack.StrResourcePack_IcoPath = DResourcePack.StrResourcePack_IcoPath;
                        // LoadResourcePackD adds to panel children without the dispatcher, so this
                        // call has to happen on the thread that owns the panels.
                        LoadResourcePackD(DResourcePack);
                    }
                    foreach (Class_FGResourcePack FResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.FResourcePackList)
                    {
                        FResourcePack.StrResourcePack_IcoPath = FResourcePack.StrResourcePack_IcoPath;
                        LoadResourcePackF(FResourcePack);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the front-end pack list and then swaps in a fresh empty Class_FGResourcePackList,
        /// so lookups against DResourcePackList or FResourcePackList find nothing until it is read
        /// again. Failures return false without recording the exception.
        /// </summary>
        public static bool WriteResourcePackFGCauseData()
        {
            try
            {
                string strBGResourcePack = Class_BGDLManageObject.StrDLRootPath + @"ResourcePackFGCauseData.dat";
                FileStream vFileWriteResourcePackFGCauseData = new FileStream(strBGResourcePack, FileMode.OpenOrCreate);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                vBinaryFormatter.Serialize(vFileWriteResourcePackFGCauseData, Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList);
                vFileWriteResourcePackFGCauseData.Close();
                // A new list is assigned rather than clearing the old one, so code still holding
                // the earlier Class_FGResourcePackList keeps its contents; GC.Collect is then
                // requested for the released graph.
                Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList = new Class_FGResourcePackList();
                GC.Collect();
            }
            catch
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Replaces ListBGResourcePackSourceData with the saved list when the file exists; without
        /// the file the current list is kept and the method still succeeds. Errors are recorded in
        /// StrLastException and return false, which stops ReadData before the child lists are
        /// loaded.
        /// </summary>
        public static bool ReadResourcePackSourceData()
        {
            try
            {
                ////打开序列化原文件，对文件进行反操作
                if (File.Exists(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackSourceData.dat"))
                {
                    FileStream vFileReadResourcePackSourceData = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackSourceData.dat", FileMode.Open);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    Class_BGDLManageObject.ListBGResourcePackSourceData = (List<Class_BGResourcePackSourceData>)vBinaryFormatter.Deserialize(vFileReadResourcePackSourceData);
                    vFileReadResourcePackSourceData.Close();
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the source-data list while holding a lock on that list, so any other code that
        /// locks the same list waits until the file is written and the list cleared.
        /// </summary>
        public static bool WriteResourcePackSourceData()
        {
            try
            {
                lock (Class_BGDLManageObject.ListBGResourcePackSourceData)
                {
                    /*进行源数据序列化 - 将对象转换为文件，进行文件存储*/
                    int iCount = Class_BGDLManageObject.ListBGResourcePackSourceData.Count();

                    for (int i = 0; i < iCount; i++)
                    {
                        if (Class_BGDLManageObject.ListBGResourcePackSourceData[0].LResourcePackId == 0 && Class_BGDLManageObject.ListBGResourcePackSourceData[0].ProductData == null)
                            Class_BGDLManageObject.ListBGResourcePackSourceData.Remove(Class_BGDLManageObject.ListBGResourcePackSourceData[0]);
                    }
                    
                    string strBGResourcePack = Class_BGDLManageObject.StrDLRootPath + @"ResourcePackSourceData.dat";
                    FileStream vFileWriteResourcePackSourceData = new FileStream(strBGResourcePack, FileMode.OpenOrCreate);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                    //序列化  
                    vBinaryFormatter.Serialize(vFileWriteResourcePackSourceData, Class_BGDLManageObject.ListBGResourcePackSourceData);
                    vFileWriteResourcePackSourceData.Close();
                    // After saving the list is emptied, so source data lives only in the file
                    // until ReadResourcePackSourceData runs.
                    Class_BGDLManageObject.ListBGResourcePackSourceData.Clear();
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }


        /// <summary>
        /// Loads the saved child lists into SBGResourcePackList, replacing it, then appends a
        /// Class_BGMResourcePack to MBGResourcePackList for each pack not yet finished. Finished
        /// packs therefore stay only in SBGResourcePackList after a restart, which is why
        /// FindResourcePackChildList searches both lists. Appending keeps packs already added to
        /// MBGResourcePackList during this run.
        /// </summary>
        public static bool ReadResourcePackChildListCauseData()
        {
            try
            {
                //打开序列化原文件，对文件进行反操作
                if (File.Exists(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackChildCauseData.dat"))
                {
                    FileStream vFileReadResourcePackChildListCauseData = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackChildCauseData.dat", FileMode.Open);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    Class_BGDLManageObject.SBGResourcePackList = (ObservableCollection<Class_BGSResourcePack>)vBinaryFormatter.Deserialize(vFileReadResourcePackChildListCauseData);
                    vFileReadResourcePackChildListCauseData.Close();

                    // 只为读入的资源包建立下载用的资源包（本次运行中加入的资源包已在列表中）
                    var sBGResourcePack = from BGResourcePack in Class_BGDLManageObject.SBGResourcePackList where (BGResourcePack.BResourcePackFinish_Status == false) select BGResourcePack;

                    foreach (Class_BGSResourcePack BGResourcePack in sBGResourcePack)
                    {
                        // The working entry takes id, version, child list and all four status
                        // flags from the saved entry, field by field.
                        Class_BGMResourcePack mBGResourcePack = new Class_BGMResourcePack();
                        mBGResourcePack.StrResourcePack_Id = BGResourcePack.StrResourcePack_Id;
                        mBGResourcePack.StrResourcePack_Version = BGResourcePack.StrResourcePack_Version;
                        mBGResourcePack.OBGResourcePackChild_List = BGResourcePack.OBGResourcePackChild_List;
                        mBGResourcePack.BResourcePackDL_Status = BGResourcePack.BResourcePackDL_Status;
                        mBGResourcePack.BResourcePackDelete_Status = BGResourcePack.BResourcePackDelete_Status;
                        mBGResourcePack.BResourcePackFinish_Status = BGResourcePack.BResourcePackFinish_Status;
                        mBGResourcePack.BResourcePackDLing_Status = BGResourcePack.BResourcePackDLing_Status;
                        Class_BGDLManageObject.MBGResourcePackList.Add(mBGResourcePack);
                    }
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Before saving, every pack marked as downloading is set back to not downloading, so the
        /// saved file holds no pack in the active state and a restart starts every pack paused.
        /// Both the saved list and the working list are cleared afterwards.
        /// </summary>
        public static bool WriteResourcePackChildListCauseData()
        {
            try
            {
                //查找正在下载的资源包
                var sBGResourcePack = from BGResourcePack in Class_BGDLManageObject.SBGResourcePackList where (BGResourcePack.BResourcePackDL_Status == true) select BGResourcePack;

                foreach (Class_BGSResourcePack BGResourcePack in sBGResourcePack)
                    BGResourcePack.BResourcePackDL_Status = false;

                // The whole saved list goes to the file, finished packs included; reading turns
                // only the unfinished ones back into working entries.
                FileStream vFileWriteResourcePackChildListCauseData = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackChildCauseData.dat", FileMode.OpenOrCreate);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                //序列化  
                vBinaryFormatter.Serialize(vFileWriteResourcePackChildListCauseData, Class_BGDLManageObject.SBGResourcePackList);
                vFileWriteResourcePackChildListCauseData.Close();
                // MBGResourcePackList is not written, only cleared;
                // ReadResourcePackChildListCauseData rebuilds it from the saved list.
                Class_BGDLManageObject.SBGResourcePackList.Clear();
                Class_BGDLManageObject.MBGResourcePackList.Clear();
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces ListBGResourcePackIco from its file when present; otherwise the list is left as
        /// is and true is returned.
        /// </summary>
        public static bool ReadResourcePackIconCauseData()
        {
            try
            {
                //打开序列化原文件，对文件进行反操作
                if (File.Exists(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackIconCauseData.dat"))
                {
                    FileStream vFileReadResourcePackIconCauseData = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackIconCauseData.dat", FileMode.Open);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    Class_BGDLManageObject.ListBGResourcePackIco = (List<Class_BGResourceIco>)vBinaryFormatter.Deserialize(vFileReadResourcePackIconCauseData);
                    vFileReadResourcePackIconCauseData.Close();
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the icon job list after dropping finished jobs at its head, then clears it, so
        /// pending jobs come back with the next ReadResourcePackIconCauseData.
        /// </summary>
        public static bool WriteResourcePackIconCauseData()
        {
            try
            {
                // The loop body always reaches break on its first pass: when the icon worker
                // reports BthrRun false it sleeps 200 ms once, otherwise it goes on at once.
                while (true)
                {
                    if (!Class_BGDLManageObject.OBGDLResourcePackCauseIco.BthrRun)
                        Thread.Sleep(200);
                    break;
                }

                // Same head-only removal as in WriteResourcePackSourceData: each of Count passes
                // drops element 0 only while it has BFinish set. Example: [done, done, pending]
                // saves [pending]; [pending, done] saves both.
                int ICount = Class_BGDLManageObject.ListBGResourcePackIco.Count();
                for (int i = 0; i < ICount; i++)
                {
                    if (Class_BGDLManageObject.ListBGResourcePackIco[0].BFinish)
                        Class_BGDLManageObject.ListBGResourcePackIco.Remove(Class_BGDLManageObject.ListBGResourcePackIco[0]);
                }

                FileStream vFileWriteResourcePackIconCauseData = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackIconCauseData.dat", FileMode.OpenOrCreate);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                //序列化  
                vBinaryFormatter.Serialize(vFileWriteResourcePackIconCauseData, Class_BGDLManageObject.ListBGResourcePackIco);
                vFileWriteResourcePackIconCauseData.Close();
                Class_BGDLManageObject.ListBGResourcePackIco.Clear();
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads download history records and then runs BackFillResourcePack whether or not the
        /// file existed, so records added earlier in this run are replayed too. Backfill errors are
        /// recorded inside BackFillResourcePack and do not make this method return false, since its
        /// result is not used.
        /// </summary>
        public static bool ReadResourcePackHistoryRecord()
        {
            try
            {
                //打开序列化原文件，对文件进行反操作
                if (File.Exists(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackHistoryRecords.dat"))
                {
                    FileStream vFileReadResourcePackHistoryRecord = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackHistoryRecords.dat", FileMode.Open);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    Class_BGDLManageObject.ListBGResourcePackDLRecord = (List<Class_BGResourcePackDLRecord>)vBinaryFormatter.Deserialize(vFileReadResourcePackHistoryRecord);
                    vFileReadResourcePackHistoryRecord.Close();
                }

                //回填资源包
                BackFillResourcePack();

            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replays each record whose BResourcePackStatus is still false. The pack's saved source
        /// data is read and handed to BackFillDataBase, which writes progress back, or, once every
        /// file is counted, reports the pack and deletes the source file.
        /// </summary>
        private static bool BackFillResourcePack()
        {
            try
            {
                var vSBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.BResourcePackStatus == false) select BGResourcePackDLRecord;
                foreach (Class_BGResourcePackDLRecord ResourceRecord in vSBGResourcePackDLRecord)
                {
                    //数据文件已在完成时删除
                    if (!File.Exists(ResourceRecord.StrResourcePackXmlPath))
                    {
                        // A missing source file counts as a finished pack, since that file is
                        // deleted on completion. Setting the flag inside the loop does not disturb
                        // enumeration: the query filters lazily and only the element's property
                        // changes, not the list.
                        ResourceRecord.BResourcePackStatus = true;
                        continue;
                    }
                    // The result of ReadResourcePackData is not checked; on a missing or
                    // unreadable file BackFillDataBase receives this newly constructed object.
                    Class_BGResourcePackSourceData vODownLoadSourceData_Resource = new Class_BGResourcePackSourceData();
                    ReadResourcePackData(ResourceRecord.StrResourcePackXmlPath, ref vODownLoadSourceData_Resource);
                    BackFillDataBase(vODownLoadSourceData_Resource, ResourceRecord.StrResourcePackXmlPath);
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves every record, finished or not, and then clears the list, so lookups such as
        /// ExistsResourcePackId report nothing until ReadResourcePackHistoryRecord runs again.
        /// </summary>
        public static bool WriteResourcePackHistoryRecord()
        {
            try
            {
                FileStream vFileWriteResourcePackHistoryRecord = new FileStream(Class_BGDLManageObject.StrDLRootPath + @"ResourcePackHistoryRecords.dat", FileMode.OpenOrCreate);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                //序列化  
                vBinaryFormatter.Serialize(vFileWriteResourcePackHistoryRecord, Class_BGDLManageObject.ListBGResourcePackDLRecord);
                vFileWriteResourcePackHistoryRecord.Close();
                Class_BGDLManageObject.ListBGResourcePackDLRecord.Clear();
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one pack's source data from its own file into the caller's variable. When the file
        /// does not exist the caller's object is left unchanged and true is returned, so true does
        /// not mean data was loaded.
        /// </summary>
        public static bool ReadResourcePackData(string varStrXmlFilePath, ref Class_BGResourcePackSourceData varODownLoadSourceData_Resource)
        {
            try
            {
                //打开序列化原文件，对文件进行反操作
                if (File.Exists(varStrXmlFilePath))
                {
                    FileStream vFileReadResourcePackData = new FileStream(varStrXmlFilePath, FileMode.Open);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    varODownLoadSourceData_Resource = (Class_BGResourcePackSourceData)vBinaryFormatter.Deserialize(vFileReadResourcePackData);
                    vFileReadResourcePackData.Close();
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one pack's source data to its own file under a lock on that object, so two calls
        /// for the same object write one after the other; calls for different packs do not wait on
        /// each other.
        /// </summary>
        public static bool WriteResourcePackData(string varStrXmlFilePath, Class_BGResourcePackSourceData varODownLoadSourceData_Resource)
        {
            try
            {
                lock (varODownLoadSourceData_Resource)
                {
                    FileStream vFileWriteResourcePackData = new FileStream(varStrXmlFilePath, FileMode.OpenOrCreate);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    //序列化  
                    vBinaryFormatter.Serialize(vFileWriteResourcePackData, varODownLoadSourceData_Resource);
                    vFileWriteResourcePackData.Close();
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        public delegate bool dLoadResourcePackData(string varSXmlFilePath, string varSFilePath, string varSDetId, int variNum);
        /// <summary>
        /// Wraps LoadResourcePackDataAsny in a delegate and invokes it directly, so the work runs
        /// synchronously on the calling thread and its bool is returned unchanged.
        /// </summary>
        public static bool LoadResourcePackData(string varSXmlFilePath, string varSFilePath, string varSDetId, int variNum)
        {
            dLoadResourcePackData LoadResourcePackDataC = new dLoadResourcePackData(LoadResourcePackDataAsny);
            return LoadResourcePackDataC(varSXmlFilePath, varSFilePath, varSDetId, variNum);
        }
        /// <summary>
        /// Records the outcome of one file of a pack. A positive variNum counts files as done,
        /// encrypts the downloaded file and points its detail at the encrypted copy; zero or a
        /// negative variNum shifts both the done count and the total and drops the matching detail.
        /// Either way the updated data goes through BackFillDataBase, which saves it or completes
        /// the pack.
        /// </summary>
        public static bool LoadResourcePackDataAsny(string varSXmlFilePath, string varSFilePath, string varSDetId, int variNum)
        {
            try
            {
                Class_BGResourcePackSourceData varODownLoadSourceData_Resource = new Class_BGResourcePackSourceData();
                ReadResourcePackData(varSXmlFilePath, ref varODownLoadSourceData_Resource);

                //更新资源源数据
                if (variNum > 0)
                {
                    //更新资源源数据数量
                    varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum = varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum + variNum;

                    //更新资源源数据结果
                    if (varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceSum == varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum)
                    {
                        #region 删除结束的资源状态信息
                        // Reached when this file brings the done count up to the total. Example:
                        // IResourceSum 5, IResourceNum 4 and variNum 1 give IResourceNum 5, equal
                        // to the sum, so the pack leaves the front-end download list and its
                        // download expander is removed.
                        Class_BGDLManageObject.OFGResourcePackManage.RemoveDResourcePack(varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId, varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition, true);
                        RemoveResoourcePackDownLoadExpander(varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId, varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition);
                        #endregion
                    }

                    #region 资源文件数据加密

                    // Scans the details for the one whose DetID, as trimmed text, equals
                    // varSDetId; its stored path becomes the downloaded path plus .alrizo whether
                    // or not the encrypted file is made now.
                    for (int i = 0; i < varODownLoadSourceData_Resource.ProductData.ProductDetail.Count(); i++)
                    {
                        if (varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DetID.ToString().Trim() == varSDetId)
                        {
                            varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd = varSFilePath + ".alrizo";
                            // Encryption runs only when no encrypted copy exists, with
                            // Class_User.UserKey as the password; the loop breaks only after
                            // encrypting, so when the copy already exists the scan goes on through
                            // the remaining details.
                            if (!File.Exists(varSFilePath + ".alrizo"))
                            {
                                string strPassword = Class_User.UserKey;
                                string strEncryptedFilePath = varSFilePath + ".alrizo";
                                EncrytionFile.EncryptFile(varSFilePath, strEncryptedFilePath, strPassword);
                                break;
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    //更新资源源数据数量
                    varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum = varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum + variNum;
                    // Zero or a negative variNum shifts both counters by the same amount. Example:
                    // IResourceNum 3, IResourceSum 5 and variNum -1 give 2 and 4, so two files are
                    // still outstanding; with variNum 0 only the detail removal below happens.
                    varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceSum = varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceSum + variNum;

                    // Matches on both the stored path and the numeric DetID; Convert.ToInt32
                    // throws on a non-numeric id, which ends in the catch and returns false.
                    var sListResource = from Detail in varODownLoadSourceData_Resource.ProductData.ProductDetail where (Detail.DatStoreAdd == varSFilePath && Detail.DetID == Convert.ToInt32(varSDetId)) select Detail;
                    foreach (Pro_Detail Detail in sListResource)
                    {
                        varODownLoadSourceData_Resource.ProductData.ProductDetail.Remove(Detail);
                        // Breaking right after Remove leaves the foreach before the changed list
                        // is advanced, which would throw; only the first match is removed.
                        break;
                    }
                }
                //回填数据库
                BackFillDataBase(varODownLoadSourceData_Resource, varSXmlFilePath);
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides what happens to a pack's source data after a change. The main branch runs
        /// whenever the id-and-edition lookup completes without an exception; the found flag it
        /// fills in is not read. A total of zero or less deletes the source file; files still
        /// outstanding write the data back; every file done reports the pack, marks it finished and
        /// adds it to the finished view and local list.
        /// </summary>
        private static void BackFillDataBase(Class_BGResourcePackSourceData varODownLoadSourceData_Resource, string varSXmlFilePath)
        {
            try
            {
                //判断资源包是否已经存在
                bool bExistsResourseId = false;
                if (ExistsResourcePackId(varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId, varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition, ref bExistsResourseId))
                {
                    // A total of zero or less means nothing is left to track, for example after
                    // negative updates removed every file; the file is deleted and nothing is
                    // reported.
                    if (varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceSum <= 0)
                    {
                        //删除源文件
                        while (true)
                        {
                            // Retries every 200 ms while ExistsFileRun reports the file cannot be
                            // opened; the loop ends once the file is deleted or found missing, and
                            // blocks the calling thread until then.
                            if (File.Exists(varSXmlFilePath))
                            {
                                if (!ExistsFileRun(varSXmlFilePath))
                                {
                                    File.Delete(varSXmlFilePath);
                                    break;
                                }
                                Thread.Sleep(200);  //文件被占用，稍后再试
                            }
                            else
                                break;
                        }
                        return;
                    }
                    else
                    {
                        //回填资源包数据
                        if (varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceSum != varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum)
                        {
                            // Partial progress, for example Sum 5 and Num 3: the updated counts go
                            // back to the same file so the next backfill picks the pack up again.
                            WriteResourcePackData(varSXmlFilePath, varODownLoadSourceData_Resource);
                        }
                        else
                        {
                            //回填资源数据库
                            string[] pList = { varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrUID.Trim() + "," +
                                               varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId.Trim() + "," +
                                               varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrProPrice.Trim() + "," +
                                               varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition.Trim()  };

                            // The upload payload is one comma-joined string of user id, resource
                            // id, price and edition, each trimmed. Completion is reported only
                            // when RemoteAddress gives a non-blank service key; otherwise the data
                            // is written back and the record stays unfinished, so the next startup
                            // backfill tries again.
                            if (RemoteAddress.GetDServiceAddKey().Trim() != "")
                            {
                                // The upload's outcome is not checked; the pack is treated as done
                                // once the call returns, and an exception from it reaches the
                                // catch before any local state changes.
                                Class_ServiceFunction.ProductDownloadUpload(varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrUNickName.Trim(), varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrPassword.Trim(), pList);

                                // EditResourcePackId marks the history record finished and always
                                // returns true, so the source file is then deleted with the same
                                // busy-retry loop as above.
                                if (EditResourcePackId(varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId, varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition, true))
                                {
                                    //删除源文件
                                    while (true)
                                    {
                                        if (!File.Exists(varSXmlFilePath))
                                            break;
                                        if (!ExistsFileRun(varSXmlFilePath))
                                        {
                                            File.Delete(varSXmlFilePath);
                                            break;
                                        }
                                        Thread.Sleep(200);  //文件被占用，稍后再试
                                    }
                                }
                                //添加远程资源视图
                                AddResourcePackF(varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId, varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition);
                                // The finished view is added first; then the completed-download
                                // counter in OBGDLScheule rises by one for this pack.
                                Class_BGDLManageObject.OBGDLScheule.IDownLoadResourceNum = Class_BGDLManageObject.OBGDLScheule.IDownLoadResourceNum + 1;

                                //删除本地的数据
                                Class_BGDLManageObject.OBGResourcePackManage.EditResourcePack(varODownLoadSourceData_Resource.LResourcePackId.ToString(), varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition);
                                // The local resource list is changed on the UI thread through a
                                // synchronous dispatcher call, carrying the pack's node and
                                // product data into a new Resource.
                                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                                                      {
                                                                          alriZoList.AddResource(new Resource() { ProductNode = varODownLoadSourceData_Resource.ProductNode, ProductData = varODownLoadSourceData_Resource.ProductData });
                                                                      }));
                            }
                            else
                                WriteResourcePackData(varSXmlFilePath, varODownLoadSourceData_Resource);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Failures anywhere in the backfill are recorded here and not passed on; callers
                // cannot tell from this method whether it finished.
                Class_BGDLManageObject.StrLastException = error.ToString();
                return;
            }
        }

        /// <summary>
        /// Appends a history record with id, version and source-file path under a lock on the
        /// record list. Duplicates are not checked, so adding the same id and version twice leaves
        /// two records, and lookups that stop at the first match use the earlier one.
        /// </summary>
        public static bool AddResourcePackId(string varStrResourceId, string varStrResourcePackVersion, string varStrResourceXmlPath)
        {
            try
            {
                Class_BGResourcePackDLRecord varOBGResourcePackDLRecord = new Class_BGResourcePackDLRecord();
                varOBGResourcePackDLRecord.StrResourcePackId = varStrResourceId;
                varOBGResourcePackDLRecord.StrResourcePackVersion = varStrResourcePackVersion;
                varOBGResourcePackDLRecord.StrResourcePackXmlPath = varStrResourceXmlPath;

                lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
                    Class_BGDLManageObject.ListBGResourcePackDLRecord.Add(varOBGResourcePackDLRecord);
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the caller's flag to true when some record with this id is not yet finished; it
        /// never sets it to false, so the caller must pass false in. The return value reports only
        /// whether the lookup ran without an exception.
        /// </summary>
        public static bool ExistsResourcePackFinishId(string varStrResourceId, ref bool varBExistsResourceId)
        {
            try
            {
                lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
                {
                    IEnumerable<Class_BGResourcePackDLRecord> SBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId && !BGResourcePackDLRecord.BResourcePackStatus) select BGResourcePackDLRecord;
                    if (SBGResourcePackDLRecord.Count() > 0)
                        varBExistsResourceId = true;
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern, matching on id alone, finished or not.
        /// </summary>
        public static bool ExistsResourcePackId(string varStrResourceId, ref bool varBExistsResourceId)
        {
            try
            {
                lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
                {
                    IEnumerable<Class_BGResourcePackDLRecord> SBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId) select BGResourcePackDLRecord;
                    if (SBGResourcePackDLRecord.Count() > 0)
                        varBExistsResourceId = true;
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches on id and version together; BackFillDataBase and RemoveResourcePackD call this,
        /// and only RemoveResourcePackD reads the flag afterwards.
        /// </summary>
        public static bool ExistsResourcePackId(string varStrResourceId, string varStrResourcePackVersion, ref bool varBExistsResourceId)
        {
            try
            {
                lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
                {
                    IEnumerable<Class_BGResourcePackDLRecord> SBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId && BGResourcePackDLRecord.StrResourcePackVersion == varStrResourcePackVersion) select BGResourcePackDLRecord;
                    if (SBGResourcePackDLRecord.Count() > 0)
                        varBExistsResourceId = true;
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets BResourcePackStatus on the first record with this id and version; with no match
        /// nothing changes. There is no try block, and every path that does not throw returns true.
        /// </summary>
        public static bool EditResourcePackId(string varStrResourceId, string varStrResourcePackVersion, bool varbResourceStart)
        {
            lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
            {
                IEnumerable<Class_BGResourcePackDLRecord> SBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId && BGResourcePackDLRecord.StrResourcePackVersion == varStrResourcePackVersion) select BGResourcePackDLRecord;
                foreach (Class_BGResourcePackDLRecord vOBGResourceRecord in SBGResourcePackDLRecord)
                {
                    vOBGResourceRecord.BResourcePackStatus = varbResourceStart;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the first record matching id and version; breaking right after Remove leaves the
        /// foreach before the modified list is enumerated again.
        /// </summary>
        public static void RemoveResourcePackId(string varStrResourceId, string varStrResourcePackVersion)
        {
            try
            {
                var SBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId && BGResourcePackDLRecord.StrResourcePackVersion == varStrResourcePackVersion) select BGResourcePackDLRecord;
                foreach (Class_BGResourcePackDLRecord BGResourcePackDLRecord in SBGResourcePackDLRecord)
                {
                    Class_BGDLManageObject.ListBGResourcePackDLRecord.Remove(BGResourcePackDLRecord);
                    break;
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
            }
        }

        /// <summary>
        /// Starts the three worker objects held by Class_BGDLManageObject, in the same order that
        /// DownLoandWorkingSleep and DownLoandWorkingStop use.
        /// </summary>
        public static void DownLoandWorkingStart()
        {
            Class_BGDLManageObject.OBGDLCreateCauseDirectory.WorkingStart();
            Class_BGDLManageObject.OBGDLResourcePackCauseFile.WorkingStart();
            Class_BGDLManageObject.OBGDLResourcePackCauseIco.WorkingStart();
        }

        /// <summary>
        /// A positive value replaces the stored ISleepTime; zero or a negative value keeps the
        /// earlier one, and all three workers get the stored value. Example: a call with 500 and
        /// then a call with 0 pass 500 both times.
        /// </summary>
        public static void DownLoandWorkingSleep(Int32 varISleepTime)
        {
            if (varISleepTime > 0)
                Class_BGDLManageObject.ISleepTime = varISleepTime;

            Class_BGDLManageObject.OBGDLCreateCauseDirectory.WorkingSleep(Class_BGDLManageObject.ISleepTime);
            Class_BGDLManageObject.OBGDLResourcePackCauseFile.WorkingSleep(Class_BGDLManageObject.ISleepTime);
            Class_BGDLManageObject.OBGDLResourcePackCauseIco.WorkingSleep(Class_BGDLManageObject.ISleepTime);
        }

        /// <summary>
        /// Pauses each front-end download pack before stopping the workers, so their DL flags and
        /// status texts already show paused.
        /// </summary>
        public static void DownLoandWorkingStop()
        {
            EditResourcePackDLStatus(false);
            Class_BGDLManageObject.OBGDLCreateCauseDirectory.WorkingStop();
            Class_BGDLManageObject.OBGDLResourcePackCauseFile.WorkingStop();
            Class_BGDLManageObject.OBGDLResourcePackCauseIco.WorkingStop();
        }

        /// <summary>
        /// Builds a download expander bound to the given pack and registers it; unlike
        /// AddResourcePackD it does not go through the dispatcher, so it has to run on the UI
        /// thread.
        /// </summary>
        public static bool LoadResourcePackD(Class_FGResourcePack varOFGResourcePack)
        {
            try
            {
                UcResourcePackDownLoadExpander vOUcResourcePackDownLoadExpander = new UcResourcePackDownLoadExpander(Class_BGDLManageObject.ODLUIManageObject.ResourcePackDownLoadList, varOFGResourcePack);
                AddUcResourcePackDownLoadExpander(varOFGResourcePack.StrResourcePack_Id, varOFGResourcePack.StrResourcePack_Version, vOUcResourcePackDownLoadExpander);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Finished-panel counterpart of LoadResourcePackD, with the same UI-thread requirement.
        /// </summary>
        public static bool LoadResourcePackF(Class_FGResourcePack varOFGResourcePack)
        {
            try
            {
                UcResourcePackFinishExpander vOUcResourcepackFinishExpander = new UcResourcePackFinishExpander(Class_BGDLManageObject.ODLUIManageObject.ResourcePackFinishList, varOFGResourcePack);
                AddUcResourcepackFinishExpander(varOFGResourcePack.StrResourcePack_Id, varOFGResourcePack.StrResourcePack_Version, vOUcResourcepackFinishExpander);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registers a new download in a fixed order: history record, back-end pack with its child
        /// list, front-end pack, download expander on the UI thread, and last the pack's
        /// source-data file. If a step throws, earlier steps are not undone and false is returned.
        /// </summary>
        public static bool AddResourcePack(string varStrResourceId, string varStrResourcePackVersion, string varStrResourceXmlPath, Class_BGResourcePackSourceData varOBGResourcePackSourceData, Class_BGResourceChildList varOBGResourceChildList, Class_FGResourcePack varOFGResourcePack)
        {
            try
            {
                AddResourcePackId(varStrResourceId, varStrResourcePackVersion, varStrResourceXmlPath);
                Class_BGDLManageObject.OBGResourcePackManage.CreateResourcePack(varStrResourceId, varStrResourcePackVersion, varOBGResourceChildList);
                Class_BGDLManageObject.OFGResourcePackManage.CreateResourcePack(varOFGResourcePack);
                AddResourcePackD(varStrResourceId, varStrResourcePackVersion, varOFGResourcePack);
                WriteResourcePackData(varStrResourceXmlPath, varOBGResourcePackSourceData);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the expander exists and is registered when this
        /// returns; Background priority lets pending input and rendering run first.
        /// </summary>
        public static void AddResourcePackD(string varStrResourceId, string varStrResourcePackVersion, Class_FGResourcePack varOFGResourcePack)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                                  {
                                                      UcResourcePackDownLoadExpander vOUcResourcePackDownLoadExpander = new UcResourcePackDownLoadExpander(Class_BGDLManageObject.ODLUIManageObject.ResourcePackDownLoadList, varOFGResourcePack);
                                                      Class_BGDLManage.AddUcResourcePackDownLoadExpander(varStrResourceId, varStrResourcePackVersion, vOUcResourcePackDownLoadExpander);
                                                  }));
        }

        /// <summary>
        /// Adds a finished expander on the UI thread. The first finished front-end pack with this
        /// id takes the new version and refreshes its icon; a control is made only if none exists
        /// for the id, whatever its version, so a newer version of a shown pack updates the pack
        /// object without a second control. With no finished pack for the id nothing happens.
        /// </summary>
        public static void AddResourcePackF(string varStrResourceId, string varStrResourcePackVersion)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                                  {
                                                      var vSBGResourcePack = from FResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.FResourcePackList where (FResourcePack.StrResourcePack_Id == varStrResourceId) select FResourcePack;
                                                      foreach (Class_FGResourcePack BGResourcePack in vSBGResourcePack)
                                                      {
                                                          BGResourcePack.StrResourcePack_IcoPath = BGResourcePack.StrResourcePack_IcoPath;
                                                          BGResourcePack.StrResourcePack_Version = varStrResourcePackVersion;
                                                          var vFSResourcePackFinish = from FGUcResourcePackFinishExpander in Class_BGDLManageObject.ListFGUcResourcePackFinishExpander where (FGUcResourcePackFinishExpander.StrResourcePackId == varStrResourceId) select FGUcResourcePackFinishExpander;
                                                          if (vFSResourcePackFinish.Count() == 0)
                                                          {
                                                              UcResourcePackFinishExpander vOUcResourcePackFinishExpander = new UcResourcePackFinishExpander(Class_BGDLManageObject.ODLUIManageObject.ResourcePackFinishList, BGResourcePack);
                                                              Class_BGDLManage.AddUcResourcepackFinishExpander(varStrResourceId, varStrResourcePackVersion, vOUcResourcePackFinishExpander);
                                                          }

                                                          break;
                                                      }
                                                  }));
        }

        /// <summary>
        /// Pairs id and version with the control in ListFGUcResourcePackDownLoadExpander and shows
        /// it in the download panel; the removal methods find controls through this list, so both
        /// are added together. Changing Children needs the UI thread.
        /// </summary>
        public static bool AddUcResourcePackDownLoadExpander(string varStrResourcePackId, string varStrResourcePackVersion, UcResourcePackDownLoadExpander varOUcResourcePackDownLoadExpander)
        {
            try
            {
                Class_FGUcResourcePackDownLoadExpander vOFGUcResourcePackDownLoadExpander = new Class_FGUcResourcePackDownLoadExpander();
                vOFGUcResourcePackDownLoadExpander.StrResourcePackId = varStrResourcePackId;
                vOFGUcResourcePackDownLoadExpander.StrResourcePackVersion = varStrResourcePackVersion;
                vOFGUcResourcePackDownLoadExpander.OUcResourcePackDownLoadExpander = varOUcResourcePackDownLoadExpander;
                Class_BGDLManageObject.ListFGUcResourcePackDownLoadExpander.Add(vOFGUcResourcePackDownLoadExpander);
                Class_BGDLManageObject.ODLUIManageObject.ResourcePackDownLoadList.StaDownLoadPanel.Children.Add(varOUcResourcePackDownLoadExpander);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finished-panel counterpart: the wrapper list is what RemoveResoourcePackFinishExpander
        /// and AddResourcePackF search by id.
        /// </summary>
        public static bool AddUcResourcepackFinishExpander(string varStrResourcePackId, string varStrResourcePackVersion, UcResourcePackFinishExpander varOUcResourcePackFinishExpander)
        {
            try
            {
                Class_FGUcResourcePackFinishExpander vOFGUcResourcePackFinishExpander = new Class_FGUcResourcePackFinishExpander();
                vOFGUcResourcePackFinishExpander.StrResourcePackId = varStrResourcePackId;
                vOFGUcResourcePackFinishExpander.StrResourcePackVersion = varStrResourcePackVersion;
                vOFGUcResourcePackFinishExpander.OUcResourcePackFinishExpander = varOUcResourcePackFinishExpander;
                Class_BGDLManageObject.ListFGUcResourcePackFinishExpander.Add(vOFGUcResourcePackFinishExpander);
                Class_BGDLManageObject.ODLUIManageObject.ResourcePackFinishList.StaFinishPanel.Children.Add(varOUcResourcePackFinishExpander);
            }
            catch
            {
                return false;
            }
            return true;
        }


        /*删除指定资源包*/
        public static bool RemoveResourcePackD(string varStrResourceId, string varStrResourcePackVersion, string varStrResourceType)
        {
            // Deletes an unfinished pack entirely. Returns false only when the lookup or a later
            // step throws; a pack that is simply not recorded returns true with nothing changed.
            try
            {
                string strPath = "";
                bool bExistsResourseId = false;
                if (ExistsResourcePackId(varStrResourceId.ToString(), varStrResourcePackVersion, ref bExistsResourseId))
                {
                    if (bExistsResourseId)
                    {
                        // Order matters: the pack is paused and its expander removed, then it
                        // leaves both pack managers; the folder is read from the history record
                        // before RemoveResourcePackId deletes that record, since
                        // FindResourePackPath would otherwise find nothing and the folder would
                        // stay.
                        EditResourcePackDLStatus(varStrResourceId.ToString(), varStrResourcePackVersion, false);
                        RemoveResoourcePackDownLoadExpander(varStrResourceId.ToString(), varStrResourcePackVersion);
                        Class_BGDLManageObject.OBGResourcePackManage.RemoveResourcePack(varStrResourceId.ToString(), varStrResourcePackVersion);
                        Class_BGDLManageObject.OFGResourcePackManage.RemoveDResourcePack(varStrResourceId.ToString(), varStrResourcePackVersion, false);
                        FindResourePackPath(varStrResourceId, varStrResourcePackVersion, ref strPath);
                        RemoveResourcePackId(varStrResourceId, varStrResourcePackVersion);
                        // long.Parse needs a numeric id; a non-numeric one throws after the record
                        // is already gone, and the folder is then not deleted.
                        alriZoList.DeleteResource(varStrResourceType, long.Parse(varStrResourceId));

                        //判断文件是否存在
                        if (Directory.Exists(strPath))
                            Directory.Delete(strPath, true);
                    }
                }
                else
                    return false;
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes each finished entry for this id across its recorded versions: download flag,
        /// back-end pack, front-end finished pack, finished expander and history record. The loop
        /// re-reads Count on every pass because RemoveResourcePackId shrinks the list during it.
        /// </summary>
        public static bool RemoveResourcePackF(string varStrResourceId)
        {
            try
            {
                var sBGResourcePack = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId) select BGResourcePackDLRecord;
                if (sBGResourcePack.Count() > 0)
                {
                    for (int i = 0; i < Class_BGDLManageObject.ListBGResourcePackDLRecord.Count(); i++)
                    {
                        if (Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId.Equals(varStrResourceId))
                        {
                            EditResourcePackDLStatus(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId, Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackVersion, false);
                            Class_BGDLManageObject.OBGResourcePackManage.RemoveResourcePack(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId, Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackVersion);
                            Class_BGDLManageObject.OFGResourcePackManage.RemoveFResourcePack(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId);
                            RemoveResoourcePackFinishExpander(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId);
                            RemoveResourcePackId(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId, Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackVersion);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like the one-argument overload, but the record and the local resource are removed only
        /// when varBDeleteFile is true; with false the views go away while the history record
        /// stays, so ExistsResourcePackId still reports the id. Failures return false without
        /// recording the exception.
        /// </summary>
        public static bool RemoveResourcePackF(string varStrResourceId, string varStrResourceType, bool varBDeleteFile)
        {
            try
            {
                //扫描资源列表
                var sBGResourcePack = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId) select BGResourcePackDLRecord;
                if (sBGResourcePack.Count() > 0)
                {
                    for (int i = 0; i < Class_BGDLManageObject.ListBGResourcePackDLRecord.Count(); i++)
                    {
                        if (Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId.Equals(varStrResourceId))
                        {

                            EditResourcePackDLStatus(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId, Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackVersion, false);
                            Class_BGDLManageObject.OBGResourcePackManage.RemoveResourcePack(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId, Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackVersion);
                            Class_BGDLManageObject.OFGResourcePackManage.RemoveFResourcePack(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId);
                            RemoveResoourcePackFinishExpander(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId);
                            //删除数据
                            if (varBDeleteFile)
                            {
                                // DeleteResource runs once per matching record, so an id recorded
                                // under two versions is passed twice.
                                alriZoList.DeleteResource(varStrResourceType, long.Parse(varStrResourceId));
                                RemoveResourcePackId(Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackId, Class_BGDLManageObject.ListBGResourcePackDLRecord[i].StrResourcePackVersion);
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Removes the first wrapper matching id and version together with its control. The list
        /// lock is held around a synchronous Invoke at ApplicationIdle priority, so the call
        /// returns only after the UI thread has gone idle and done the removal.
        /// </summary>
        public static bool RemoveResoourcePackDownLoadExpander(string varStrResourcePackId, string varStrResourcePackVersion)
        {
            try
            {
                lock (Class_BGDLManageObject.ListFGUcResourcePackDownLoadExpander)
                {
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                                                            {
                                                                var SBGResourcePack = from FGUcResourcePackDownLoadExpander in Class_BGDLManageObject.ListFGUcResourcePackDownLoadExpander where (FGUcResourcePackDownLoadExpander.StrResourcePackId == varStrResourcePackId && FGUcResourcePackDownLoadExpander.StrResourcePackVersion == varStrResourcePackVersion) select FGUcResourcePackDownLoadExpander;
                                                                foreach (Class_FGUcResourcePackDownLoadExpander FGUcResourcePackDownLoadExpander in SBGResourcePack)
                                                                {
                                                                    Class_BGDLManageObject.ListFGUcResourcePackDownLoadExpander.Remove(FGUcResourcePackDownLoadExpander);
                                                                    Class_BGDLManageObject.ODLUIManageObject.ResourcePackDownLoadList.StaDownLoadPanel.Children.Remove(FGUcResourcePackDownLoadExpander.OUcResourcePackDownLoadExpander);
                                                                    break;
                                                                }
                                                            }));
                }
            }
            catch (Exception error)
            {
                // The error text stays in this local variable; StrLastException is not updated.
                string s = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the first finished expander for this id, whatever its version, on the UI thread;
        /// unlike the download variant the wrapper list is not locked.
        /// </summary>
        public static bool RemoveResoourcePackFinishExpander(string varStrResourcePackId)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                                      {
                                                        var SBGResourcePack = from FGUcResourcePackFinishExpander in Class_BGDLManageObject.ListFGUcResourcePackFinishExpander where (FGUcResourcePackFinishExpander.StrResourcePackId == varStrResourcePackId) select FGUcResourcePackFinishExpander;
                                                        foreach (Class_FGUcResourcePackFinishExpander FGUcResourcePackFinishExpander in SBGResourcePack)
                                                        {
                                                            Class_BGDLManageObject.ODLUIManageObject.ResourcePackFinishList.StaFinishPanel.Children.Remove(FGUcResourcePackFinishExpander.OUcResourcePackFinishExpander);
                                                            Class_BGDLManageObject.ListFGUcResourcePackFinishExpander.Remove(FGUcResourcePackFinishExpander);
                                                            break;
                                                        }
                                                      }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the download flag for one pack in both the working back-end list and the front-end
        /// download list, first match only in each. The front-end entry also gets a new caption and
        /// status text: starting shows 暂停 with 等待中..., pausing shows 开始 with 暂停中....
        /// </summary>
        public static bool EditResourcePackDLStatus(string varStrResourcePackId, string varStrResourcePackVersion, bool varBResourcePackDLStatus)
        {
            try
            {
                var sBGResourcePack = from BGResourcePack in Class_BGDLManageObject.MBGResourcePackList where (BGResourcePack.StrResourcePack_Id == varStrResourcePackId && BGResourcePack.StrResourcePack_Version == varStrResourcePackVersion) select BGResourcePack;
                foreach (Class_BGMResourcePack BGResourcePack in sBGResourcePack)
                {
                    BGResourcePack.BResourcePackDL_Status = varBResourcePackDLStatus;
                    break;
                }
                var sFGResourcePack = from DResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList where (DResourcePack.StrResourcePack_Id == varStrResourcePackId && DResourcePack.StrResourcePack_Version == varStrResourcePackVersion) select DResourcePack;
                foreach (Class_FGResourcePack FGResourcePack in sFGResourcePack)
                {
                    if (varBResourcePackDLStatus)
                    {
                        FGResourcePack.StrDownLoadResource_Control = "暂停";
                        FGResourcePack.StrResourcePackDL_Status = "等待中...";
                    }
                    else
                    {
                        FGResourcePack.StrDownLoadResource_Control = "开始";
                        FGResourcePack.StrResourcePackDL_Status = "暂停中...";
                    }
                    FGResourcePack.BResourcePackDL_Status = varBResourcePackDLStatus;
                    break;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies a download flag to each front-end download pack whose flag differs and mirrors
        /// it to the matching working pack. Packs already in the target state are skipped, so their
        /// texts are not rewritten. Starting uses 等待 as the caption, unlike the single-pack
        /// overload.
        /// </summary>
        public static bool EditResourcePackDLStatus(bool varBResourcePackDLStatus)
        {
            try
            {
                //修改之前全部资源确保没有状态存在
                var sDResourcePack = from DResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList where (DResourcePack.BResourcePackDL_Status != varBResourcePackDLStatus) select DResourcePack;
                foreach (Class_FGResourcePack DResourcePack in sDResourcePack)
                {
                    //修改UI资源视图层数据
                    var sBGResourcePack = from BGResourcePack in Class_BGDLManageObject.MBGResourcePackList where (BGResourcePack.StrResourcePack_Id == DResourcePack.StrResourcePack_Id && BGResourcePack.StrResourcePack_Version == DResourcePack.StrResourcePack_Version) select BGResourcePack;
                    foreach (Class_BGMResourcePack BGResourcePack in sBGResourcePack)
                    {
                        BGResourcePack.BResourcePackDL_Status = varBResourcePackDLStatus;
                        break;
                    }
                    // Changing the flag inside the loop does not upset the lazy filter: it tests
                    // each element as reached, and the list itself is not modified.
                    DResourcePack.BResourcePackDL_Status = varBResourcePackDLStatus;
                    if (varBResourcePackDLStatus)
                    {
                        DResourcePack.StrDownLoadResource_Control = "等待";
                        DResourcePack.StrResourcePackDL_Status = "等待中...";
                    }
                    else
                    {
                        DResourcePack.StrDownLoadResource_Control = "开始";
                        DResourcePack.StrResourcePackDL_Status = "暂停中...";
                    }
                }
                // Only the file worker is started again when resuming; the other two are left as
                // they are.
                if (varBResourcePackDLStatus)
                    Class_BGDLManageObject.OBGDLResourcePackCauseFile.WorkingStart();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks only in MBGResourcePackList, which after a restart holds unfinished packs alone,
        /// so a pack finished before the restart reads as not finished. Like the Exists lookups it
        /// only ever sets the flag to true.
        /// </summary>
        public static bool ExistsResourcePackIsFinish(string varStrResourcePackId, string varStrResourcePackVersion, ref bool varBIsFinish)
        {
            try
            {
                var sBGResourcePack = from BGResourcePack in Class_BGDLManageObject.MBGResourcePackList where (BGResourcePack.StrResourcePack_Id == varStrResourcePackId && BGResourcePack.StrResourcePack_Version == varStrResourcePackVersion && BGResourcePack.BResourcePackFinish_Status == true) select BGResourcePack;
                if (sBGResourcePack.Count() > 0)
                    varBIsFinish = true;
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the icon of the first finished and the first downloading front-end pack with
        /// this id by sending the path back through its setter, on the UI thread.
        /// </summary>
        public static void UpdataResourcePackIco(string varStrResourceId)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                                  {
                                                      var sFGResourcePackF = from FResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.FResourcePackList where (FResourcePack.StrResourcePack_Id == varStrResourceId) select FResourcePack;
                                                      foreach (Class_FGResourcePack FGResourcePack in sFGResourcePackF)
                                                      {
                                                          FGResourcePack.StrResourcePack_IcoPath = FGResourcePack.StrResourcePack_IcoPath;
                                                          break;
                                                      }

                                                      var sFGResourcePackD = from DResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList where (DResourcePack.StrResourcePack_Id == varStrResourceId) select DResourcePack;
                                                      foreach (Class_FGResourcePack FGResourcePack in sFGResourcePackD)
                                                      {
                                                          FGResourcePack.StrResourcePack_IcoPath = FGResourcePack.StrResourcePack_IcoPath;
                                                          break;
                                                      }
                                                  }));
        }

        /// <summary>
        /// Copies id, version, child list and status flags of the first match into the caller's
        /// object. The working list is searched before the saved list, so a pack in both is read
        /// from the working entry. With no match the caller's object is unchanged and true is still
        /// returned.
        /// </summary>
        public static bool FindResourcePackChildList(string varStrResourcePackId, string varStrResourcePackVersion, ref Class_BGSResourcePack varOBGResourcePack)
        {
            try
            {
                //根据资源包ID和版本查找对应的资源包（重新启动后已完成的资源包只在保存用的列表中）
                var sBGResourcePack = from BGResourcePackList in Class_BGDLManageObject.MBGResourcePackList.Concat<Class_BGSResourcePack>(Class_BGDLManageObject.SBGResourcePackList) where (BGResourcePackList.StrResourcePack_Id == varStrResourcePackId && BGResourcePackList.StrResourcePack_Version == varStrResourcePackVersion) select BGResourcePackList;
                foreach (Class_BGSResourcePack BGResourcePack in sBGResourcePack)
                {
                    varOBGResourcePack.StrResourcePack_Id = BGResourcePack.StrResourcePack_Id;
                    varOBGResourcePack.StrResourcePack_Version = BGResourcePack.StrResourcePack_Version;
                    varOBGResourcePack.OBGResourcePackChild_List = BGResourcePack.OBGResourcePackChild_List;
                    varOBGResourcePack.BResourcePackDelete_Status = BGResourcePack.BResourcePackDelete_Status;
                    varOBGResourcePack.BResourcePackDL_Status = BGResourcePack.BResourcePackDL_Status;
                    varOBGResourcePack.BResourcePackDLing_Status = BGResourcePack.BResourcePackDLing_Status;
                    varOBGResourcePack.BResourcePackFinish_Status = BGResourcePack.BResourcePackFinish_Status;
                    break;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the folder that holds a pack's source file, taken from the first matching history
        /// record. No match leaves the caller's string unchanged and returns true.
        /// </summary>
        public static bool FindResourePackPath(string varStrResourceId, string varStrResourcePackVersion, ref string varResourcePackPath)
        {
            try
            {
                var SBGResourcePackDLRecord = from BGResourcePackDLRecord in Class_BGDLManageObject.ListBGResourcePackDLRecord where (BGResourcePackDLRecord.StrResourcePackId == varStrResourceId && BGResourcePackDLRecord.StrResourcePackVersion == varStrResourcePackVersion) select BGResourcePackDLRecord;
                foreach (Class_BGResourcePackDLRecord BGResourcePackDLRecord in SBGResourcePackDLRecord)
                {
                    varResourcePackPath = BGResourcePackDLRecord.StrResourcePackXmlPath;
                    // Cuts the path at its last backslash: a\b\42\pack.dat becomes a\b\42. A path
                    // with no backslash gives LastIndexOf -1, Substring throws and false is
                    // returned.
                    varResourcePackPath = varResourcePackPath.Substring(0, varResourcePackPath.LastIndexOf(@"\"));
                    break;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when any front-end download pack has the given flag; false both when none does and
        /// when the lookup throws.
        /// </summary>
        public static bool ExistsResourcePackISDLStatus(bool varBResourcePackDLStatus)
        {
            try
            {
                var sBGResourcePack = from DResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList where (DResourcePack.BResourcePackDL_Status == varBResourcePackDLStatus) select DResourcePack;
                if (sBGResourcePack.Count() > 0)
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// True when a download expander is registered for this id, whatever its version, meaning
        /// the pack is still shown in the download panel.
        /// </summary>
        public static bool ExistsResourcePackISDLingStatus(string varStrResourcePackId)
        {
            try
            {
                var sListResource = from DResourcePack in Class_BGDLManageObject.ListFGUcResourcePackDownLoadExpander where (DResourcePack.StrResourcePackId == varStrResourcePackId) select DResourcePack;
                if (sListResource.Count() > 0)
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }
        #endregion

        #endregion
    }
}
