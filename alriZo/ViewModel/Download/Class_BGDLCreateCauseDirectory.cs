/*
 * Turns queued resource packs into local folders and download queues on a background polling
 * thread. Each pass scans the shared Class_BGDLManageObject.ListBGResourcePackSourceData. For each
 * pending entry, ManageDownLoadData stores it through the local resource list.
 * CreateResourceDirectory then creates its type, name, edition and level folders, queues its icon
 * and level pictures, and builds one download entry per file. The pack is registered with
 * Class_BGDLManage.AddResourcePack. Finished entries are zeroed and failed ones remembered by id;
 * when none is pending, the icon and file workers start. Every created path must resolve under the
 * download root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
namespace alriZo.ViewModel.Download
{
    /// <summary>
    /// Working state lives in instance fields shared by the caller's thread and the polling thread.
    /// WorkingStart refuses to launch a second polling thread while one is alive or BthrRun is set.
    /// </summary>
    public class Class_BGDLCreateCauseDirectory
    {
        /// <summary>
        /// 线程等待时间（毫秒）
        /// </summary>       
        private int ISleepTime = 0;

        /// <summary>
        /// Download root for the current pack. It is reloaded from
        /// Class_BGDLManageObject.StrDLRootPath before every pack, because CreateResourceDirectory
        /// appends the product type to it in place.
        /// </summary>
        private string StrRootPath = ""; //下载主文件目录
        /// <summary>
        /// Server prefix put in front of the relative icon, level-picture and file addresses to
        /// form their source URLs.
        /// </summary>
        private string StrRootUrl = "";  //XML上的文件相对路径

        /// <summary>
        /// Receives ex.ToString() from the latest exception caught in ManageDownLoadData,
        /// CreateResourceDirectory or RecursionDirectory. Failures that return false without
        /// throwing leave the old text.
        /// </summary>
        public string StrLastErorr = "";   //记录最好一次产生的错误

        /// <summary>
        /// 出错的资源包ID（每个出错的资源包都记下，轮询不再处理它）
        /// 记录该标志的情况有两种
        /// 1、目录结构的创建是用文件唯一标示来读取的如果读取失败则记录该标致。
        /// 2、在创建目录的过程中如果是资源包的时候如果创建失败则记录该标致
        /// 3、在创建目录的过程中如果是Ico文件的时候如果创建失败则记录该标致;
        /// 4、创建目录完毕的时候要将该标记重置为0;
        /// </summary>
        private List<long> ListDownLoadExceptionResourceId = new List<long>();

        /// <summary>
        /// 主消息退出标志
        /// </summary>
        private bool BthrRun = false;

        /// <summary>
        /// Replaced by a fresh Thread on every WorkingStart, because a Thread object can be started
        /// only once.
        /// </summary>
        private Thread ThrRollPolingtask = null;

        public Class_BGDLCreateCauseDirectory()
        {
            // Created unstarted so that the alive checks in WorkingSleep and WorkingStop find an
            // object; nothing runs until WorkingStart.
            ThrRollPolingtask = new Thread(RollPolingtask);
        }

        /// <summary>
        /// 启动进程工作
        /// </summary>
        public void WorkingStart()
        {
            if (ThrRollPolingtask != null && ThrRollPolingtask.IsAlive) return; //线程还在执行期间则不执行任何操作
            // Both guards must pass: the old thread must be dead and BthrRun must be false, which
            // only WorkingStop resets.
            if (BthrRun) return; //当前进程是否在执行中

            BthrRun = true;   //进程正式启动
            ThrRollPolingtask = null;  //初始化
            // A finished thread cannot be restarted, so a new one is built. A freshly created
            // thread is always Unstarted, so the state test that follows passes.
            ThrRollPolingtask = new Thread(RollPolingtask);  //重新指定委托实例
            if (ThrRollPolingtask.ThreadState == System.Threading.ThreadState.Stopped
              || ThrRollPolingtask.ThreadState == System.Threading.ThreadState.Unstarted)
                ThrRollPolingtask.Start();
        }

        /// <summary>
        /// 线程休眠
        /// </summary>
        /// <param name="varISleepTime">休眠时间</param>
        public void WorkingSleep(int varISleepTime)//线程休眠
        {
            // Only records a delay; it has no effect when no polling thread is alive.
            if (ThrRollPolingtask == null || !ThrRollPolingtask.IsAlive) return; //线程没有开启则不执行任何操作
            // Also ignored while the polling thread is in WaitSleepJoin, for example while it is
            // already waiting before a pack.
            if (ThrRollPolingtask.ThreadState == System.Threading.ThreadState.WaitSleepJoin) return;  //线程已经得睡眠状态则退出

            // Zero or negative requests are ignored and leave any pending delay as it was.
            if (varISleepTime > 0) ISleepTime = varISleepTime;
        }

        /// <summary>
        /// 停止线程工作
        /// </summary>
        public void WorkingStop()//停止工作
        {
            if (ThrRollPolingtask != null && ThrRollPolingtask.IsAlive)
            {
                if (ThrRollPolingtask.ThreadState != System.Threading.ThreadState.Stopped)
                {
                    // Clearing BthrRun is what lets a later WorkingStart launch a new thread; the
                    // polling thread calls this method itself when a pass ends.
                    BthrRun = false; //进程停止
                    ThrRollPolingtask.Abort();
                }
            }
        }

        /// <summary>
        /// 轮询工作 
        /// 1:创建目录结构
        /// 2:全部创建完毕后启动Ico和文件下载
        /// </summary>
        private void RollPolingtask()
        {
            // Repeats until a pass finds no pack left to build. A pack that failed is skipped on
            // later passes because its id is stored in ListDownLoadExceptionResourceId.
            while (true)
            {
                // Deferred query that is re-run by each Count() call, so it sees entries added,
                // finished or failed since the last pass. A finished entry has id 0 and null
                // ProductData; a failed one has its id in the failure list.
                var objResourceSourceData = from ResourceSourceData in Class_BGDLManageObject.ListBGResourcePackSourceData
                                            where !ListDownLoadExceptionResourceId.Contains(ResourceSourceData.LResourcePackId) //不能是失败过的下载包
                                            && ResourceSourceData.LResourcePackId != 0
                                            && ResourceSourceData.ProductData != null
                                            select ResourceSourceData;
                // The end condition uses the same three filters as the loop below, so the loop
                // ends only when every entry is done or has failed.
                if (objResourceSourceData.Count() == 0)
                {  //如果所有的包都创建完毕以后就激活三个子线程
                    // The icon worker, the file worker and the all-started flag are triggered only
                    // after every entry is finished or failed, so the queues this class fills are
                    // complete by then.
                    Class_BGDLManageObject.OBGDLResourcePackCauseIco.WorkingStart();
                    Class_BGDLManageObject.OBGDLResourcePackCauseFile.WorkingStart();
                    Class_BGDLManageObject.OAllISStart.BISStart = true;
                    break;
                }

                // Count() is read again on each iteration, so entries appended to the shared list
                // during a pass are handled in the same pass.
                for (int i = 0; i < Class_BGDLManageObject.ListBGResourcePackSourceData.Count(); i++)
                {
                    if (ListDownLoadExceptionResourceId.Contains(Class_BGDLManageObject.ListBGResourcePackSourceData[i].LResourcePackId)
                        || Class_BGDLManageObject.ListBGResourcePackSourceData[i].LResourcePackId == 0
                        || Class_BGDLManageObject.ListBGResourcePackSourceData[i].ProductData == null) continue;

                    // Pauses up to ISleepTime milliseconds before the pack; with the default 0 the
                    // call returns at once. Resetting it afterward makes a WorkingSleep delay
                    // apply to one pack only; for example, 500 delays only the next pack by about
                    // half a second.
                    ThrRollPolingtask.Join(ISleepTime);  //等待毫秒执行
                    ISleepTime = 0; //初始性为0:也就是不做等

                    // Reset before each pack. The previous pack appended its product type to
                    // StrRootPath, and without this reset the next pack's folders would nest under
                    // it.
                    StrRootPath = Class_BGDLManageObject.StrDLRootPath;
                    StrRootUrl = Class_BGDLManageObject.StrDLRootUrl;
                    // On failure the entry keeps its id and data, but its id is now in the failure
                    // list, so neither the end test nor this loop picks it up again.
                    if (ManageDownLoadData(Class_BGDLManageObject.ListBGResourcePackSourceData[i]))
                    {////创建目录完毕以后删除当前信息
                        // Zeroing the id and dropping the data marks the entry done, and both
                        // filters then skip it: for example, pack 42 becomes id 0 and no longer
                        // counts as pending.
                        Class_BGDLManageObject.ListBGResourcePackSourceData[i].LResourcePackId = 0;
                        Class_BGDLManageObject.ListBGResourcePackSourceData[i].ProductData = null;
                    }
                }
            }
            // Reached only after the break; clears BthrRun so that WorkingStart can run another
            // pass for new entries.
            WorkingStop();  //停止本进程的工作
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="varODownLoadSourceData_Resource"></param>
        /// <returns></returns>
        private bool ManageDownLoadData(Class_BGResourcePackSourceData varODownLoadSourceData_Resource)
        {
            // A failure here (false or an exception) stores this pack's id so the polling loop
            // skips the pack from then on, and puts back the product data as it came from the
            // server: the steps below rewrite its icon, level picture and file addresses to local
            // paths, and a later run retries the pack from the saved entry.
            Local.Info.Pro_Duct objSourceProductData = null;
            try
            {
                // Copies ProductData by serializing it into memory and reading it back. This needs
                // Pro_Duct and everything it holds to be serializable; if the copy throws, it
                // stays null. Position is rewound to 0 so that Deserialize reads from where
                // Serialize began.
                using (MemoryStream vMemoryStream = new MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter vBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    vBinaryFormatter.Serialize(vMemoryStream, varODownLoadSourceData_Resource.ProductData);
                    vMemoryStream.Position = 0;
                    objSourceProductData = (Local.Info.Pro_Duct)vBinaryFormatter.Deserialize(vMemoryStream);
                }
                // Hands the node and data to the local resource list, then continues with the node
                // and data of the object it returns rather than those passed in. If the result is
                // not a Resource, the cast yields null and the next step throws into the catch.
                Local.Info.Resource objInsert_Resource = new Local.Info.Resource();  //加载本地数据
                objInsert_Resource.ProductNode = varODownLoadSourceData_Resource.ProductNode;
                objInsert_Resource.ProductData = varODownLoadSourceData_Resource.ProductData;
                objInsert_Resource = Local.List.alriZoList.UpdateResource(objInsert_Resource) as Local.Info.Resource;
                //判断添加还是获取返回的点的列表
                varODownLoadSourceData_Resource.ProductNode = objInsert_Resource.ProductNode;
                varODownLoadSourceData_Resource.ProductData = objInsert_Resource.ProductData;

                // Filled by CreateResourceDirectory through ref: the per-file download entries,
                // the summed size of all files, and how many files were already at their local
                // path.
                alriZo.Model.FilesInfo.Class_BGResourceChildList OBGResourceChildList = new alriZo.Model.FilesInfo.Class_BGResourceChildList();//用于存放DownLoadResource.DownLoad
                int iAlreadyDownLoadnum = 0;
                long lResourcePackSize = 0; //WEB-XML上的文件总大小
                // Directory creation failed without an exception: record the id so polling skips
                // the pack, and put back the server-side copy of the data.
                if (!this.CreateResourceDirectory(ref varODownLoadSourceData_Resource, ref OBGResourceChildList, ref lResourcePackSize, ref iAlreadyDownLoadnum))
                {
                    ListDownLoadExceptionResourceId.Add(varODownLoadSourceData_Resource.LResourcePackId); //记录下出错的资源包
                    varODownLoadSourceData_Resource.ProductData = objSourceProductData;
                    return false;
                }

                // The done count starts at 0 and the total excludes files already present; for
                // example, 10 details with 3 already in place give IResourceSum 7.
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceNum = 0;
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.IResourceSum = varODownLoadSourceData_Resource.ProductData.ProductDetail.Count() - iAlreadyDownLoadnum;
                //由于这个3个数据发生改变所以重新进行设置
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrUID = alriZo.Model.Class_User.UID.ToString();
                // Copies the current Class_User id, nickname and password, plus the pack's id,
                // price and edition as trimmed strings, into the download info passed to
                // AddResourcePack.
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrUNickName = alriZo.Model.Class_User.Nick.ToString();
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrPassword = alriZo.Model.Class_User.Passwrod.ToString();
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrResourceId = varODownLoadSourceData_Resource.LResourcePackId.ToString().Trim();
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrProPrice = varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductPrice.ToString().Trim();
                varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition = varODownLoadSourceData_Resource.ProductData.ProductInfo.Edition.Trim();

                // Display record for the pack: the size string is formatted from the summed file
                // size, the status starts as waiting, and OFGResourcePack points back at the
                // record itself.
                alriZo.Model.FilesInfo.Class_FGResourcePack OFGResourcePack = new alriZo.Model.FilesInfo.Class_FGResourcePack();
                OFGResourcePack.StrResourcePack_Id = varODownLoadSourceData_Resource.LResourcePackId.ToString();
                OFGResourcePack.StrResourcePack_Version = varODownLoadSourceData_Resource.ProductData.ProductInfo.Edition.Trim();
                OFGResourcePack.StrResourcePack_IcoPath = varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation;
                OFGResourcePack.StrResourcePack_Name = varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductName;
                OFGResourcePack.StrResourcePack_Type = varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductType;
                OFGResourcePack.StrResourcePack_ClassType = varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductClass;
                OFGResourcePack.StrResourcePack_Size = Class_ConvertSpeed.GetAutoSizeString(double.Parse(lResourcePackSize.ToString()), 0);
                OFGResourcePack.IDownLoadResource_Sum = lResourcePackSize;
                OFGResourcePack.StrDownLoadResource_Speed = "";
                OFGResourcePack.StrDownLoadResource_Control = "等待";
                OFGResourcePack.StrResourcePackDL_Status = "等待中...";
                OFGResourcePack.BResourcePackDL_Status = true;
                OFGResourcePack.OFGResourcePack = OFGResourcePack;

                //添加资源包DownLoadResourcePack
                string strTempPath = varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().Substring(0, varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().LastIndexOf('\\'))
                                        + "\\" + varODownLoadSourceData_Resource.ProductData.ProductInfo.Edition + ".dat";//查询名称
                // strTempPath is the folder of the local icon path that CreateResourceDirectory
                // left, plus the edition and ".dat". For example, icon
                // D:\dl\Books\Atlas\1.0\cover.png with edition 1.0 gives
                // D:\dl\Books\Atlas\1.0\1.0.dat. An icon path with no backslash makes Substring
                // get length -1 and throw into the catch.
                Class_BGDLManage.AddResourcePack(varODownLoadSourceData_Resource.LResourcePackId.ToString() //资源包ID
                                    , varODownLoadSourceData_Resource.ProductDownLoadInfoData.StrEdition //资源包版本
                                    , strTempPath//资源包路径
                                    , varODownLoadSourceData_Resource//资源包下载信息
                                    , OBGResourceChildList
                                    , OFGResourcePack);//资源包信息
                // Counted only after registration succeeds, so failed packs never add to the
                // scheduled total.
                Class_BGDLManageObject.OBGDLScheule.IDownLoadResourceSum += 1;
            }
            catch (Exception ex)
            {
                ListDownLoadExceptionResourceId.Add(varODownLoadSourceData_Resource.LResourcePackId); //记录下出错的资源包
                // Guarded because the exception may arise before the copy exists.
                if (objSourceProductData != null) varODownLoadSourceData_Resource.ProductData = objSourceProductData;
                StrLastErorr =  ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="varODownLoadSourceData_Resource">资源包信息</param>
        /// <returns></returns>
        private bool CreateResourceDirectory(ref Class_BGResourcePackSourceData varODownLoadSourceData_Resource, ref alriZo.Model.FilesInfo.Class_BGResourceChildList varOBGResourceChildList, ref long varLResourcePackSize, ref int varIAlreadyDownLoadnum)
        {
            // Pairs each level id with the folder created for it; filled in the level loop and
            // read by FindTemporaryPathFlag to place each file.
            List<alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath> OBGResourcePackLevelPath = new List<alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath>();
            string strpath = "";
            try
            {
                // strBasePath keeps the root before the product type is appended; every later
                // folder and file path must resolve under it, or the pack fails.
                string strBasePath = StrRootPath;
                // Joined with no separator, so the root must end in one: "D:\dl\" plus type
                // "Books" gives "D:\dl\Books".
                StrRootPath += varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductType.Trim();
                if (!alriZo.Base.BaseIO.CreateDLDirectory(StrRootPath)) return false;  //商品类型一级

                strpath = StrRootPath;
                // CreateDirectory takes a folder name and a parent path and writes the resulting
                // path back through its ref argument, which the next call then uses as its parent.
                if (!alriZo.Base.BaseIO.CreateDirectory(varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductName.Trim(), strpath, ref strpath)) return false;  //商品名称二级                
                varODownLoadSourceData_Resource.ProductData.ProductInfo.ProductLocation = strpath;  //主路径

                // strpath is now root\type\name\edition, the base for the icon, the level folders
                // and any files without a level.
                if (!alriZo.Base.BaseIO.CreateDirectory(varODownLoadSourceData_Resource.ProductData.ProductInfo.Edition.Trim(), strpath, ref strpath)) return false;//版本号三级
                // A name with ".." segments would resolve outside the root; this check fails the
                // pack before anything is queued there.
                if (!IsUnderDirectory(strBasePath, strpath)) return false;
                if (varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().Length > 0)
                {
                    // Local icon path: the edition folder plus the part of the server address
                    // after its last '/'. For example, "img/p/cover.png" becomes
                    // edition\cover.png; an address with no '/' is used whole.
                    string strTempString = strpath + "\\" + varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().Substring(varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().LastIndexOf('/') + 1
                                                                            , varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().Length - (varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().LastIndexOf('/') + 1));  //文件下载本地目录
                    if (strTempString.Length > 0)
                    {
                        if (!IsUnderDirectory(strBasePath, strTempString)) return false;
                        // A download is queued only when the file is missing, but IconLocation is
                        // switched to the local path either way.
                        if (!File.Exists(strTempString)) //记录的客户端文件地址
                            if (!AddIcoDownLoadData(varODownLoadSourceData_Resource.LResourcePackId.ToString(), true, StrRootUrl + varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim(), strTempString)) return false;  //***ico文件 文件目录,是否是头显示，资源包ID，终端URL,本机本地地址
                        varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation = strTempString; //记录的服务器端文件地址
                    }
                }

                if (varODownLoadSourceData_Resource.ProductData.ProductLevel.Count() > 0)
                {
                    for (int ip = 0; ip < varODownLoadSourceData_Resource.ProductData.ProductLevel.Count(); ip++)
                    {
                        // Each level starts again from the edition folder and walks its whole
                        // ancestor chain, so it ends in its own deepest folder.
                        string strLevelPath = strpath;
                        string strDirectoryPath = "";
                        // Collects the level's own name and its ancestor names as
                        // "level,parent,...,". An empty result means the level's id was not found,
                        // so its own name is used.
                        if (!RecursionDirectory(varODownLoadSourceData_Resource.ProductData.ProductLevel, varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LevelID, ref strDirectoryPath)) return false;
                        if (strDirectoryPath.Length > 0)
                        {
                            // Drops the trailing comma and splits. Names come child first, so
                            // walking the array backward creates parents first: "Ch1,Part A,"
                            // creates Part A, then Part A\Ch1. Empty names are skipped.
                            string[] sArray = strDirectoryPath.Substring(0, strDirectoryPath.Length - 1).Split(',');
                            for (int i = sArray.Length - 1; i >= 0; i--)
                            {
                                if (sArray[i].Length > 0)
                                    if (!alriZo.Base.BaseIO.CreateDirectory(sArray[i], strLevelPath, ref strLevelPath))
                                        return false;
                            }
                        }
                        else
                        {
                            if (!alriZo.Base.BaseIO.CreateDirectory(varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LevelName.Trim(), strLevelPath, ref strLevelPath))
                                return false;
                        }
                        // After the containment check, the level id is recorded with its final
                        // folder, so that level's files land in the deepest folder of its chain.
                        if (!IsUnderDirectory(strBasePath, strLevelPath))
                            return false;
                        //记录当前级目录和上一级目录的标志
                        if (!this.AddTemporaryPathFlag(ref OBGResourcePackLevelPath, varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LevelID, strLevelPath))
                            return false;

                        // Level picture: handled like the pack icon, but stored in the level's own
                        // folder and queued as not a header (false).
                        if (varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation.Trim().Length > 0)
                        {
                            string strICOString = strLevelPath + "\\" + varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation.Trim().Substring(varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation.Trim().LastIndexOf('/') + 1
                                                , varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation.Trim().Length - (varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation.Trim().LastIndexOf('/') + 1));
                            if (strICOString.Length > 0)
                            {
                                if (!IsUnderDirectory(strBasePath, strICOString))
                                    return false;
                                if (!File.Exists(strICOString))
                                    if (!AddIcoDownLoadData(varODownLoadSourceData_Resource.LResourcePackId.ToString(), false, StrRootUrl + varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation.Trim(), strICOString))
                                        return false;  //***ico文件 文件目录,是否是头显示，资源包ID，终端URL,本机本地地址
                                varODownLoadSourceData_Resource.ProductData.ProductLevel[ip].LPicSaveLocation = strICOString;
                            }
                        }
                    }
                }

                for (int i = 0; i < varODownLoadSourceData_Resource.ProductData.ProductDetail.Count(); i++)
                {
                    string strDownLoadResource_DestinationId = varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DetID.ToString().Trim();
                    string strDownLoadResource_Ico = "";
                    string strTempString_FileName = varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatDescription.Trim();
                    string strDownLoadResource_ReceiveTyep = varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatumType.Trim();
                    string strDownLoadResource_Sum = varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatFileSize.ToString().Trim();
                    // Every detail adds to the total size, including those later skipped as
                    // already present.
                    varLResourcePackSize += varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatFileSize;

                    // Without a description, the file name is taken from the stored address after
                    // its last '/'.
                    if (!(strTempString_FileName.Length > 0)) strTempString_FileName = varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd.Trim()
                                .Substring(varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd.Trim().LastIndexOf('/') + 1
                                , varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd.Trim().Length - varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd.Trim().LastIndexOf('/') - 1);
                    string strDownLoadResource_Url_SourceUrl = StrRootUrl + varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd.Trim(); //服务器地址
                    // A detail whose level id matches no recorded folder is stored directly in the
                    // edition folder.
                    string stePath = this.FindTemporaryPathFlag(OBGResourcePackLevelPath, varODownLoadSourceData_Resource.ProductData.ProductDetail[i].ProLevelID);
                    if (stePath == "") stePath = strpath; //级别为NULL的情况就存放在资源包的根目录下
                    string strDownLoadResource_Url_CauseUrl = stePath + "\\" + strTempString_FileName; //本地地址
                    // Checked like the folders, since a description or address can carry path
                    // segments.
                    if (!IsUnderDirectory(strBasePath, strDownLoadResource_Url_CauseUrl)) return false;

                    string strTempString_ResourcePackVerssionPath = varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().Substring(0, varODownLoadSourceData_Resource.ProductData.ProductInfo.IconLocation.Trim().LastIndexOf('\\'))
                                                                    + "\\" + varODownLoadSourceData_Resource.ProductData.ProductInfo.Edition;
                    if (strTempString_ResourcePackVerssionPath == null || strDownLoadResource_Url_SourceUrl == null || strDownLoadResource_Ico == null
                                                                || strTempString_FileName == null || strDownLoadResource_Sum == null
                                                                || strDownLoadResource_Url_CauseUrl == null || strDownLoadResource_ReceiveTyep == null) continue;

                    //添加文件唯一标志判断逻辑
                    var objProductDetail = from ListProLevel in varODownLoadSourceData_Resource.ProductData.ProductDetail
                                           where ListProLevel.DatStoreAdd == strDownLoadResource_Url_CauseUrl
                                           select ListProLevel;
                    // The query scans every detail of the pack, not only this one. If any detail's
                    // address already equals the local path computed here, this file counts as
                    // already present and gets no download entry.
                    if (objProductDetail.Count() > 0)
                    {//如果下载的包文件已经在本地有相同文件则跳过
                        varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd = strDownLoadResource_Url_CauseUrl;
                        varIAlreadyDownLoadnum += 1;
                        continue;
                    }
                    
                    // The child entry gets an empty icon path and, as its last argument, the local
                    // icon folder plus the edition without ".dat". A size that fails to parse
                    // fails the whole pack.
                    alriZo.Model.FilesInfo.Class_BGResourceChild OBGResourceChild=new alriZo.Model.FilesInfo.Class_BGResourceChild();//用于存放DownLoadResource.DownLoad
                    if (!CreateResourcePackChild(ref OBGResourceChild
                                    , varODownLoadSourceData_Resource.LResourcePackId.ToString().Trim() //资源包ID
                                    , strDownLoadResource_DestinationId//文件ID
                                    , strDownLoadResource_Url_SourceUrl  //文件URL
                                    , strDownLoadResource_Ico  //文件Ico路径
                                    , strTempString_FileName //文件名称 
                                    , strDownLoadResource_Url_CauseUrl //文件路径
                                    , strDownLoadResource_Sum  //文件大小
                                    , strDownLoadResource_ReceiveTyep//文件类型
                                    , strTempString_ResourcePackVerssionPath)) //资源包版本文件存放结构WEB - XML上的文件大小
                        return false;
                    varOBGResourceChildList.BGResourceChildList.Add(OBGResourceChild);//添加下载队列
                    // The detail now holds its local path, so a later detail with the same file
                    // name in the same folder is counted as already present.
                    varODownLoadSourceData_Resource.ProductData.ProductDetail[i].DatStoreAdd = strDownLoadResource_Url_CauseUrl;  //记录该文件的下载位置
                    continue;
                }

            }
            catch (Exception ex)
            {
                // Exceptions such as an invalid path in GetFullPath or a missing backslash in the
                // icon path end here and fail the pack.
                StrLastErorr = ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 递归的方法
        /// </summary>
        /// <param name="varListProLevel">递归参数</param>
        /// <param name="varLProLevelID">当前级ID</param>
        /// <param name="varSpath">返回值</param>
        /// <returns></returns>
        private bool RecursionDirectory(List<Local.Info.Pro_Level> varListProLevel, long varLProLevelID, ref string varSpath)
        {
            IEnumerable<Local.Info.Pro_Level> objListProLevel;
            try
            {
                // Each level with the requested id appends its name and then recurses on its LSID,
                // so names are collected child first. For example, id 5 "Ch1" with LSID 2 and id 2
                // "Part A" with LSID 0 give "Ch1,Part A," when no level has id 0.
                objListProLevel = from ListProLevel in varListProLevel
                                  where ListProLevel.LevelID == varLProLevelID
                                  select ListProLevel;
                foreach (Local.Info.Pro_Level objpro in objListProLevel)
                {
                    varSpath = varSpath + objpro.LevelName + ",";
                    this.RecursionDirectory(varListProLevel, objpro.LSID, ref varSpath);
                }
            }
            catch (Exception ex)
            {
                StrLastErorr = ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断路径是否位于下载主目录之内
        /// </summary>
        private static bool IsUnderDirectory(string varStrBasePath, string varStrPath)
        {
            // Normalizes the base to a full path ending in one backslash, using the current folder
            // when empty, so "D:\dl" matches "D:\dl\x" but not "D:\dl2\x". Case is ignored, and
            // the base itself without a trailing separator returns false.
            string strBase = Path.GetFullPath(string.IsNullOrEmpty(varStrBasePath) ? "." : varStrBasePath).TrimEnd('\\', '/') + "\\";
            string strFull = Path.GetFullPath(varStrPath);
            return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取Ico图片组
        /// </summary>
        /// <param name="varStrResourcePackId">资源包ID</param>
        /// <param name="varbIsHead">是否是头显示</param>
        /// <param name="varStrIcoSourcePath">服务器路径</param>
        /// <param name="varStrIcoCausePath">本地存储路径</param>
        /// <returns></returns>
        public static bool AddIcoDownLoadData(string varStrResourcePackId, bool varBIsHead, string varStrIcoSourcePath, string varStrIcoCausePath)
        {
            try
            {
                // BIsHead is true for the pack icon and false for level pictures, as the callers
                // pass it.
                alriZo.Model.FilesInfo.Class_BGResourceIco OBGResourceIco = new alriZo.Model.FilesInfo.Class_BGResourceIco();
                OBGResourceIco.StrResourcePackId = varStrResourcePackId;
                OBGResourceIco.BIsHead = varBIsHead;
                OBGResourceIco.StrIcoSourcePath = varStrIcoSourcePath;
                OBGResourceIco.StrIcoCausePath = varStrIcoCausePath;
                // Locks on the shared list itself, so the add never overlaps other code that locks
                // the same list.
                lock (Class_BGDLManageObject.ListBGResourcePackIco)
                { Class_BGDLManageObject.ListBGResourcePackIco.Add(OBGResourceIco); }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 记录每一级的上一级目录的标志
        /// </summary>
        /// <param name="varListDownLonadLevelPath">列表参数</param>
        /// <param name="varLHigherLevelId">上一级ID</param>
        /// <param name="varStrPathm">当前级目录</param>
        /// <returns></returns>
        private bool AddTemporaryPathFlag(ref List<alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath> varListDownLonadLevelPath, long varLHigherLevelId, string varStrPathm)
        {
            try
            {
                // The caller passes the level's own LevelID here, so each record pairs a level id
                // with that level's folder; a repeated id is appended, not merged.
                alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath OBGResourcePackLevelPath = new alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath();
                OBGResourcePackLevelPath.LHigherLevelId = varLHigherLevelId;
                OBGResourcePackLevelPath.StrHhigherLevelPath = varStrPathm;
                varListDownLonadLevelPath.Add(OBGResourcePackLevelPath);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询每一级的上一级目录的标志
        /// </summary>
        /// <param name="varOBGResourcePackLevelPath">参数</param>
        /// <param name="varIProLevelID">用于查询的ID</param>
        /// <returns></returns>
        private string FindTemporaryPathFlag(List<alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath> varOBGResourcePackLevelPath, int varIProLevelID)
        {
            string string_DownLonadLevelPath = "";
            try
            {
                // Returns the folder of the first record whose id equals the detail's level id, or
                // "" when none matches or the query throws; the caller treats "" as the edition
                // folder.
                IEnumerable<alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath> objDownLonadLevelPath
                    = from DownLonadLevelPath in varOBGResourcePackLevelPath
                      where DownLonadLevelPath.LHigherLevelId == varIProLevelID
                      select DownLonadLevelPath;
                foreach (alriZo.Model.FilesInfo.Class_BGResourcePackLevelPath objpro in objDownLonadLevelPath)
                {
                    string_DownLonadLevelPath = objpro.StrHhigherLevelPath;
                    break;
                }

            }
            catch
            {
                return "";
            }
            return string_DownLonadLevelPath;
        }

        /// <summary>
        /// 详细资源信息
        /// </summary>
        /// <param name="OBGResourceChild"></param>
        /// <param name="StrResourcePackId">资源包ID</param>
        /// <param name="varsStrFileDestinationId">文件唯一性ID</param>
        /// <param name="varStrFileUrl">文件URL</param>
        /// <param name="varStrFileIcoPath">文件Ico路径</param>
        /// <param name="varStrFileName">文件名称</param>
        /// <param name="varStrFilePath">文件路径</param>
        /// <param name="varStrFile_Size">文件大小</param>
        /// <param name="vaStrFileTyep">文件类型</param>
        /// <param name="varStrResourcePackXmlPath">资源包版本文件存放结构WEB - XML上的文件大小</param>
        /// <returns></returns>
        public static bool CreateResourcePackChild(ref alriZo.Model.FilesInfo.Class_BGResourceChild varOBGResourceChild
            , string varStrResourcePackId, string varsStrFileDestinationId, string varStrFileUrl, string varStrFileIcoPath
            , string varStrFileName, string varStrFilePath, string varStrFile_Size, string vaStrFileTyep
            , string varStrResourcePackXmlPath)
        {
            try
            {
                varOBGResourceChild.StrResourcePack_Id = varStrResourcePackId; //资源包ID
                varOBGResourceChild.StrFile_Id = varsStrFileDestinationId;//文件ID
                varOBGResourceChild.StrFile_IcoPath = varStrFileIcoPath;//文件Ico路径
                varOBGResourceChild.StrFile_Name = varStrFileName;//文件名称
                varOBGResourceChild.StrFile_Type = vaStrFileTyep;

                // The size text must parse for both calls: "2048" gives LDownLoad_Sum 2048 and a
                // formatted size string, while non-numeric text throws and the method returns
                // false.
                varOBGResourceChild.StrFile_Size = Class_ConvertSpeed.GetAutoSizeString(double.Parse(varStrFile_Size), 0);
                varOBGResourceChild.LDownLoad_Sum = long.Parse(varStrFile_Size);//文件大小
                varOBGResourceChild.StrFile_Url = varStrFileUrl;//文件URL
                varOBGResourceChild.StrFile_Path = varStrFilePath;//文件路径
                varOBGResourceChild.StrResourcePack_XmlPath = varStrResourcePackXmlPath;//资源包版本文件存放结构WEB - XML上的文件大小

                varOBGResourceChild.StrDownLoad_Status = "等待中...";//文件下载状态
                varOBGResourceChild.StrDownLoad_Speed = "";//文件下载速度


            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
