/*
 * Runs a background polling thread that downloads the child files of resource packs kept in the
 * shared Class_BGDLManageObject lists, resuming partial files and mirroring progress into the
 * matching UI pack entries. WorkingStart builds and starts the thread, WorkingSleep queues a
 * one-time pause, and WorkingStop clears download flags, waits for active children, then aborts
 * the thread. Each pass of RollPolingtask takes one eligible pack and calls DownLoadStart per
 * child, which streams bytes under a rate limit and ends in DownLoadFinish or an error count.
 * Children that finish or fail are moved to the end of their list by DownLoadEeditIndefx.
 */
using System;
using System.Linq;
using System.Threading;
using alriZo.Download;
using alriZo.ViewModel.DownLoad;
using alriZo.Model.FilesInfo;

namespace alriZo.ViewModel.Download
{
    public class Class_BGDLResourcePackCauseFile
    {
        #region Constructors
        /// <summary>
        /// The thread is created but not started; until PrWorkingStart starts one, IsAlive is
        /// false, so WorkingSleep and the thread part of WorkingStop do nothing.
        /// </summary>
        public Class_BGDLResourcePackCauseFile()
        {
            ThrRollPolingtask = new Thread(RollPolingtask);
        }
        #endregion

        #region Fields
        Class_BGDLCountSpeed BGDLCountSpeed = new Class_BGDLCountSpeed();                // 下载速度计时器
        /// <summary>
        /// Set on every read as 1000 / (LLimitByte / 512); for example a limit of 51200 gives 1000
        /// / 100 = 10 ms per read.
        /// </summary>
        double DLimitSpeed = 0;                                                          // 限速时每次读取的最短毫秒数
        System.Diagnostics.Stopwatch OSWLimitSpeed = new System.Diagnostics.Stopwatch(); // 限制下载速度计时器

        /// <summary>
        /// One-time extra pause set by WorkingSleep, consumed and reset to 0 at the top of the next
        /// read loop in DownLoadStart.
        /// </summary>
        int ISleepTime = 0;                                                              // 睡眠时间
        /// <summary>
        /// Set true when PrWorkingStart launches the thread and false only in WorkingStop;
        /// PrWorkingStart reads it to tell a dead thread from one never started.
        /// </summary>
        bool BthrRun = false;                                                            // 轮询任务线程状态
        Thread ThrRollPolingtask = null;                                                 // 轮询任务线程
        #endregion

        #region Methods
        #region 工作方法 + 休眠方法 + 停止工作方法
        // 工作方法
        public void WorkingStart()
        {
            // 线程尚未结束时等待后重试
            if (PrWorkingStart() == -1)
            {
                // A -1 result means BthrRun is still true while the thread is not alive; the call
                // waits 500 ms and retries recursively until PrWorkingStart returns 0 or 1.
                Thread.Sleep(500);
                WorkingStart();
            }
        }

        // 工作方法
        private int PrWorkingStart()
        {
            // Returns 0 when a polling thread is already running, -1 when BthrRun says running but
            // the thread is not alive, and 1 after launching a new thread and the speed counter.
            if (ThrRollPolingtask != null && ThrRollPolingtask.IsAlive)             // 轮询任务线程不为空 且 线程正在工作
                return 0;                                                           // 仍正在工作，说明资源包还没下载完，程序不做任何操作
            else if (BthrRun)                                                       // 轮询任务线程被创建了但是线程已经休眠或死亡
                return -1;
            else                                                                    // 线程还没被创建，或者被创建了但是还没有启动
            {
                BthrRun = true;                                                     // 设置线程状态为真
                ThrRollPolingtask = null;                                           // 线程先置空
                // A thread object cannot be started twice, so a fresh one is built for each
                // launch; a new thread is Unstarted, so the state check below passes and Start
                // runs.
                ThrRollPolingtask = new Thread(RollPolingtask);                     // 重新创建线程，创建线程时包含了线程初始化
                if (ThrRollPolingtask.ThreadState == ThreadState.Stopped ||
                    ThrRollPolingtask.ThreadState == ThreadState.Unstarted)         // 已被创建的线程状态如果是停止或者未启动时
                    ThrRollPolingtask.Start();                                      // 线程启动
                // The speed counter is started only when not already running, so a relaunch does
                // not start it twice.
                if (!BGDLCountSpeed.BRun)                                           // 下载计数器未运行时启动
                    BGDLCountSpeed.WorkingStart();
                return 1;                                                           // 线程被创建并且线程被启动
            }
        }

        // 休眠方法
        public void WorkingSleep(int varISleepTime)
        {
            // 如果轮询任务线程为空 或者 轮询任务线程没工作则直接返回
            if (ThrRollPolingtask == null || !ThrRollPolingtask.IsAlive)            // 轮询任务线程为空 或者 轮询任务线程没工作 表示资源包都已经下载完成，或者压根没有工作
                return;                                                             // 程序直接返回

            // While the thread waits in any Join (the throttle pause, the half-second waits or an
            // earlier sleep) the request is dropped, not queued.
            if (ThrRollPolingtask.ThreadState == ThreadState.WaitSleepJoin)         // 线程正在睡眠的时候
                return;                                                             // 不作处理直接返回

            // Only positive values are kept; a second call before the read loop consumes the first
            // overwrites it instead of adding to it.
            if (varISleepTime > 0)                                                  // 当睡眠时间不为0时，表示调用者减缓轮询速率
                ISleepTime = varISleepTime;                                         // 设置线程睡眠时间
            else                                                                    // 这个可忽略的语句
                return;                                                             // 直接返回
        }

        // 停止工作方法
        public void WorkingStop()
        {
            // 设置正在下载的资源包为未下载状态
            if (Class_BGDLManageObject.MBGResourcePackList.Where(
                MBGResourcePack =>
                MBGResourcePack.BResourcePackDLing_Status).Count() > 0)
            {
                // Runs only when some pack is flagged downloading: each such pack loses its
                // download flag, together with every UI pack entry sharing both its id and
                // version, so RollPolingtask will not pick it again.
                for (int i = 0; i < Class_BGDLManageObject.MBGResourcePackList.Count(); i++)
                {
                    if (Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDLing_Status)                      // 只处理正在下载的资源包
                    {
                        Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDL_Status = false;                 // 设置未下载状态
                        var ResourceList = from DResourcePack in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList
                                           where DResourcePack.StrResourcePack_Id == Class_BGDLManageObject.MBGResourcePackList[i].StrResourcePack_Id
                                           where DResourcePack.StrResourcePack_Version == Class_BGDLManageObject.MBGResourcePackList[i].StrResourcePack_Version select DResourcePack;
                        foreach (var DResourcePackItem in ResourceList)
                        {
                            DResourcePackItem.BResourcePackDL_Status = false;
                        }
                    }
                }

                // 等待所有正在下载的资源项结束
                for (int i = 0; i < Class_BGDLManageObject.MBGResourcePackList.Count(); i++)
                {
                    // Spins without sleeping until no child of any pack, not only the ones just
                    // stopped, reports BDownLoading_Status, which DownLoadStart clears when it
                    // ends.
                    while (true)
                    {
                        var ResourceList = Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList.Where(
                            ResourceChild =>
                                ResourceChild.BDownLoading_Status);
                        try
                        {
                            if (ResourceList.Count() == 0)
                                break;
                        }
                        catch (InvalidOperationException) { }  // 轮询线程正移除并重新加入子项，再查一次
                    }
                }
            }

            // 停止轮询计数器跳动和 轮询停止
            if (ThrRollPolingtask != null && ThrRollPolingtask.IsAlive)
            {
                // This block runs only while the polling thread is alive; when RollPolingtask
                // calls WorkingStop at its end, that thread is the current one and is Running, so
                // it aborts itself here.
                if (BGDLCountSpeed.BRun)
                    BGDLCountSpeed.WorkingStop();

                if (ThrRollPolingtask.ThreadState != ThreadState.Stopped)
                {
                    BthrRun = false;                          // 设置轮询任务线程为停止状态
                    // BthrRun and the shared OAllISStart.BISStart are cleared before Abort, so a
                    // later PrWorkingStart sees a stopped state and can launch again.
                    Class_BGDLManageObject.OAllISStart.BISStart = false;
                    ThrRollPolingtask.Abort();                // 轮询任务线程停止
                }
            }
        }
        #endregion

        #region 下载方法
        // 定时轮询下载资源包\资源包子项
        private void RollPolingtask()
        {
            // Each pass handles at most one pack, then waits 500 ms; the loop ends when no pack is
            // undeleted, unfinished and flagged for download, and WorkingStop then runs.
            while (true)
            {
                // 只有资源包状态是未删除后未下载完的资源包才执行下载操作
                var MBGResourcePackList = from BGResourcePack in Class_BGDLManageObject.MBGResourcePackList
                                          where !BGResourcePack.BResourcePackDelete_Status &&
                                                !BGResourcePack.BResourcePackFinish_Status &&
                                                BGResourcePack.BResourcePackDL_Status
                                          select BGResourcePack;

                // 所有资源包都不满足下载条件则直接退出
                if (MBGResourcePackList.Count() == 0)
                    break;

                // 检查正在下载的资源包是否已被删除，是则停下资源包下载
                for (int i = 0; i < Class_BGDLManageObject.MBGResourcePackList.Count(); i++)
                {
                    // 只处理正常的资源包，被删除的资源包不做处理
                    if (!Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDL_Status ||
                        Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackFinish_Status ||
                        Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDelete_Status)
                        continue;

                    // The break after this try runs whether or not it threw, so only the first
                    // eligible pack in list order is processed per pass; an exception's text is
                    // kept only in a local.
                    try
                    {
                        // 找到正在下载的资源包 和 资源包文件
                        Class_FGResourcePack DResourcePack = null;
                        // The UI pack entry is matched by the pack id carried on the first child
                        // rather than the pack's own id, and only the first match is used.
                        var ResourceList = from DResourcePackItem in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList
                                           where DResourcePackItem.StrResourcePack_Id ==
                                                 Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList[0].StrResourcePack_Id
                                           select DResourcePackItem;
                        if (ResourceList.Count() == 0)
                            continue;
                        // 处于下载状态的资源包例集合大于0时取第一个
                        foreach (Class_FGResourcePack Item in ResourceList)
                        {
                            DResourcePack = Item;
                            break;
                        }
                        // 设置资源包文展开状态
                        DResourcePack.StrDownLoadResource_Control = "暂停";
                        DResourcePack.StrResourcePackDL_Status = "下载中...";
                        // BResourcePackDLing_Status marks the pack as active, which is what
                        // WorkingStop looks for; it is cleared again once every child has been
                        // tried.
                        Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDLing_Status = true;

                        // 资源包中的资源包子项轮询，每次处理跳过的资源项之后的第一个资源项（处理过的资源项移到最后）
                        int i_skip = 0;
                        // The loop runs once per child but reads BGResourceChildList[i_skip]:
                        // skipped children advance i_skip, while a child ended by DownLoadFinish
                        // or an error is moved to the end, so the same index then holds the next
                        // child. Example: [A finished, B, C] skips A (i_skip 1), fetches B giving
                        // [A, C, B], then index 1 is C.
                        for (int i_child = 0; i_child < Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList.Count(); i_child++)
                        {
                            // 当前下载状态或者未下载状态，并且异常次数没有超过3次才下载，否则让下一个资源项下载
                            if (Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList[i_skip].BDownLoad_Finish ||
                                !Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList[i_skip].BDownLoad_Status ||
                                 Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList[i_skip].IExceptionNum == 3)
                            {
                                // Skipped are finished children, children whose BDownLoad_Status
                                // is off, and any child whose error count has reached 3.
                                i_skip++;
                                continue;
                            }

                            // Each attempt gets its own Class_DownLoadObject carrying the child
                            // and, later, its request, response and streams, which
                            // DisposeDownLoadResource releases.
                            Class_DownLoadObject ODownLoadObject = new Class_DownLoadObject();
                            ODownLoadObject.ResourceChild = Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList[i_skip];
                            this.DownLoadStart(DResourcePack, Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List, ODownLoadObject);
                        }
                        // 处理资源包异常次数超限制的资源项 和 当前资源包下载完成的资源项
                        // 查询异常次数超限的子资源项的资源包
                        var ExceptionNum = from ResourcePackChild in Class_BGDLManageObject.MBGResourcePackList[i].OBGResourcePackChild_List.BGResourceChildList
                                       where ResourcePackChild.IExceptionNum == 3
                                       select ResourcePackChild;
                        // If any child reached 3 errors the pack is shown as stopped with the
                        // start control and error text, and every UI entry with the same id and
                        // version loses its download flag.
                        if (ExceptionNum.Count() != 0)
                        {
                            DResourcePack.BResourcePackDL_Status = false;
                            DResourcePack.StrDownLoadResource_Control = "开始";
                            DResourcePack.StrResourcePackDL_Status = "异常中...";
                            // 满足异常次数的资源包设置为未下载状态
                            var HaveException = from DResourcePackItem in Class_BGDLManageObject.OFGResourcePackManage.ResourcePackList.DResourcePackList
                                                where DResourcePackItem.StrResourcePack_Id ==
                                                      Class_BGDLManageObject.MBGResourcePackList[i].StrResourcePack_Id &&
                                                      DResourcePackItem.StrResourcePack_Version ==
                                                      Class_BGDLManageObject.MBGResourcePackList[i].StrResourcePack_Version
                                                select DResourcePackItem;
                            foreach (Class_FGResourcePack Item in HaveException)
                            {
                                Item.BResourcePackDL_Status = false;
                            }
                        }
                        // Whatever the outcome, the pack's download and active flags are cleared,
                        // so the outer query no longer picks it until something sets
                        // BResourcePackDL_Status again.
                        DResourcePack.StrDownLoadResource_Speed = "";
                        Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDL_Status = false;
                        Class_BGDLManageObject.MBGResourcePackList[i].BResourcePackDLing_Status = false;
                    }
                    catch (Exception ex)
                    {
                        string str = ex.ToString();
                    }
                    break;
                }
                ThrRollPolingtask.Join(500);            // 让线程睡眠 0.5 秒
            }
            // Reached only after the loop finds nothing left to download; WorkingStop then aborts
            // this same thread.
            WorkingStop();
        }

        // 按照模式下载
        private void DownLoadStart(Class_FGResourcePack varOFGResourcePack, Class_BGResourceChildList varOBGResourceChildList, Class_DownLoadObject varODownLoadObject)
        {
            System.Net.HttpWebRequest OHWRequest = null;        // 下载请求
            System.Net.HttpWebResponse OHWResponse = null;      // 下载响应
            System.IO.Stream OWriteStream = null;               // 下载磁盘写入流
            long LDownLoad_tot_byte = 0;                        // 资源应完成下载量
            // Receives the length of an existing partial file from CreateFileStream and becomes
            // the resume offset.
            long tmpoldbyte = 0;
            // Zero-byte reads allowed before the child counts an error: the first two take this
            // from 2 to 1 and 1 to 0 with a 500 ms wait each, and the third adds one to
            // IExceptionNum. It is never restored after a good read, so the three need not be
            // consecutive.
            int exNum = 2;

            // 设置正在下载资源状态
            varODownLoadObject.ResourceChild.BDownLoading_Status = true;

            // 判断资源是否存在
            if (System.IO.File.Exists(varODownLoadObject.ResourceChild.StrFile_Path + ".alrizo"))
            {
                // 是加密文件，检查是否能解密
                if (alriZo.Common.Security.EncrytionFile.CheckDecryptFile(varODownLoadObject.ResourceChild.StrFile_Path + ".alrizo", alriZo.Model.Class_User.UserKey))
                {
                    //存在此临时文件进行续传操作
                    this.Compatible(varOFGResourcePack, varOBGResourceChildList, ref varODownLoadObject);
                }
                else
                {
                    // 解密失败，直接删除文件重新加载
                    System.IO.File.Delete(varODownLoadObject.ResourceChild.StrFile_Path + ".alrizo");
                }
            }
            // 已由 Compatible 完成的资源不再下载
            if (varODownLoadObject.ResourceChild.BDownLoad_Finish)
            {
                // A file accepted by Compatible has already gone through DownLoadFinish, so the
                // method returns before opening a file stream or request.
                varODownLoadObject.ResourceChild.BDownLoading_Status = false;
                return;
            }
            //获取文件对象
            if (Class_BGDLManageObject.OPublicDownLoad.CreateFileStream(varODownLoadObject.ResourceChild.StrFile_Path, ref OWriteStream, ref tmpoldbyte))
            {
                varODownLoadObject.OWriteStream = OWriteStream;
                // LDownLoad_num takes the existing file length, so a resumed child asks the server
                // from that offset below.
                varODownLoadObject.ResourceChild.LDownLoad_num = tmpoldbyte; // 文件续点下载大小
            }

            try
            {
                //创建http连接对象
                if (Class_BGDLManageObject.OPublicDownLoad.CreateHttpWebRequest(varODownLoadObject.ResourceChild.StrFile_Url, ref OHWRequest))
                {
                    varODownLoadObject.OHWRequest = OHWRequest;
                    // On a resume the stored total is loaded into LDownLoad_tot_byte before
                    // CreateHttpWebResponse gets it by ref; a fresh start passes 0.
                    if (varODownLoadObject.ResourceChild.LDownLoad_num != 0) LDownLoad_tot_byte = varODownLoadObject.ResourceChild.LDownLoad_Sum;
                    //创建http请求对象，从指定位置 开始 连接
                    if (Class_BGDLManageObject.OPublicDownLoad.CreateHttpWebResponse(varODownLoadObject.ResourceChild.LDownLoad_num, ref LDownLoad_tot_byte, varODownLoadObject.OHWRequest, ref OHWResponse))
                    {
                        varODownLoadObject.OHWResponse = OHWResponse;  // 资源下载响应
                        // On a fresh start (offset 0) the pack total is then recomputed as the sum
                        // of every child's LDownLoad_Sum, including the one just stored.
                        varODownLoadObject.ResourceChild.LDownLoad_Sum = LDownLoad_tot_byte; // 资源应完成下载量

                        //资源包中的资源量设置
                        if (varODownLoadObject.ResourceChild.LDownLoad_num == 0)
                            varOFGResourcePack.IDownLoadResource_Sum = this.CountResourcePackSize(varOBGResourceChildList);           // 资源包中所有资源项应完成下载量

                        //获取流的大小异常
                        if (varODownLoadObject.ResourceChild.LDownLoad_Sum <= varODownLoadObject.ResourceChild.LDownLoad_num)
                        {
                            // A total not above the bytes already held (for example 4096 of 4096)
                            // means the file is complete, so it is finished without reading the
                            // stream.
                            varODownLoadObject.ResourceChild.BDownLoading_Status = false;				// 设置资源包项未下载状态
                            DownLoadFinish(varOBGResourceChildList, varODownLoadObject);
                        }
                        else
                        {
                            //以流方式读取
                            using (System.IO.Stream OReadStream = varODownLoadObject.OReadStream = varODownLoadObject.OHWResponse.GetResponseStream())
                            {
                                // The loop runs while the child's BDownLoad_Status stays on;
                                // turning it off elsewhere ends the download after the current
                                // read.
                                while (varODownLoadObject.ResourceChild.BDownLoad_Status) // 主体 启动每1/2秒的轮询事件
                                {
                                    ThrRollPolingtask.Join(ISleepTime);               // 让线程睡眠 ISleepTime 毫秒 前提：不使ISleep < 0
                                    ISleepTime = 0;                                   // 睡眠后归零设置
                                    // 控制下载速度
                                    DLimitSpeed = 1000 / (Class_BGDLManageObject.LLimitByte / 512);
                                    // The stopwatch restarts here and stops after a non-empty
                                    // read, so the measured time covers the finish check, the
                                    // write and the counter updates.
                                    OSWLimitSpeed.Reset();
                                    OSWLimitSpeed.Start();
                                    // 文件下载完成
                                    if (varODownLoadObject.ResourceChild.LDownLoad_Sum <= varODownLoadObject.ResourceChild.LDownLoad_num)
                                    {
                                        varODownLoadObject.ResourceChild.BDownLoading_Status = false;				// 设置资源包项未下载状态
                                        DownLoadFinish(varOBGResourceChildList, varODownLoadObject);
                                        break;
                                    }

                                    int readlength = 0;   // 每次读取的字节数
                                    // WriteFile reports the bytes moved through readlength; a
                                    // false return puts the child back to waiting and leaves the
                                    // loop without counting an error or moving the child.
                                    if (!Class_BGDLManageObject.OPublicDownLoad.WriteFile(varODownLoadObject.OWriteStream, varODownLoadObject.OReadStream, ref readlength))
                                    {
                                        varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strwaitResourcePackChildStatus;	// 设置资源包项未下载状态
                                        break;
                                    }

                                    // 下载速度界面刷新
                                    varOFGResourcePack.StrDownLoadResource_Speed = Class_BGDLManageObject.OBGDLSpeed.StrSpeed;
                                    // 资源包下载计数器计数
                                    this.BGDLCountSpeed.LDownloadBytes += readlength;				// 下载速度计数
                                    // The same byte count feeds the speed counter, the pack total
                                    // and the child offset, so a later resume starts from
                                    // LDownLoad_num.
                                    varOFGResourcePack.IDownLoadResource_Num += readlength;			// 资源下载量       设置资源下载量
                                    varODownLoadObject.ResourceChild.LDownLoad_num += readlength;  // 资源应完成下载量 设置资源文件的已下载量

                                    // 设置资源文件状态属性
                                    if (varODownLoadObject.ResourceChild.StrDownLoad_Status.Equals(Class_BGDLManage.strwaitResourcePackChildStatus))
                                        varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strStartResourcePackChildStatus;
                                    // readlength=0, 下载异常


                                    if (readlength <= 0)
                                    {
                                        if (exNum == 0)
                                        {
                                            varODownLoadObject.ResourceChild.IExceptionNum += 1;	// 异常数+1
                                            varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strwaitResourcePackChildStatus;	// 设置资源包项未下载状态
                                            DownLoadEeditIndefx(varOBGResourceChildList, varODownLoadObject);
                                            break;
                                        }
                                        else
                                        {
                                            ThrRollPolingtask.Join(500);
                                            exNum--;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // If the read took less than DLimitSpeed the thread waits
                                        // the rest; for example a 3 ms read with a 10 ms floor
                                        // waits 7 ms.
                                        OSWLimitSpeed.Stop();
                                        if (OSWLimitSpeed.ElapsedMilliseconds < DLimitSpeed)
                                            ThrRollPolingtask.Join((int)(DLimitSpeed - OSWLimitSpeed.ElapsedMilliseconds));
                                        // If BDownLoad_Status was turned off during the read, the
                                        // child is marked waiting before the loop condition ends
                                        // it.
                                        if (!varODownLoadObject.ResourceChild.BDownLoad_Status)
                                            varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strwaitResourcePackChildStatus;	// 设置资源包项未下载状态
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request, response or reading counts one error, moves the
                // child to the end and stores the text in StrLastException; the cleanup below
                // still runs.
                varODownLoadObject.ResourceChild.IExceptionNum += 1;			// 异常数+1
                varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strwaitResourcePackChildStatus;	// 设置资源包项未下载状态
                DownLoadEeditIndefx(varOBGResourceChildList, varODownLoadObject);
                Class_BGDLManageObject.StrLastException = ex.ToString();
            }
            // Releases request, response and streams, then closes the local write stream and
            // clears the speed text and BDownLoading_Status, the flag WorkingStop waits on.
            DisposeDownLoadResource(varODownLoadObject);
            if (OWriteStream != null)
                OWriteStream.Close();

            // 下载速度界面刷新
            varODownLoadObject.ResourceChild.StrDownLoad_Speed = "";
            varODownLoadObject.ResourceChild.BDownLoading_Status = false;
        }

        // 兼容内容之前已经下载过，或者产生下载文件则设置状态还原
        private void Compatible(Class_FGResourcePack varOFGResourcePack, Class_BGResourceChildList varOBGResourceChildList, ref Class_DownLoadObject varODownLoadObject)
        {
            // Treats a decryptable temporary file as a complete download: it only asks the server
            // for the resource length from the current offset, records that as both bytes done and
            // total, then runs DownLoadFinish.
            System.Net.HttpWebRequest OHWRequest = null;        // 下载请求
            System.Net.HttpWebResponse OHWResponse = null;      // 下载响应
            long LDownLoad_tot_byte = 0;                      // 资源应完成下载量
            try
            {
                //创建http连接对象
                if (Class_BGDLManageObject.OPublicDownLoad.CreateHttpWebRequest(varODownLoadObject.ResourceChild.StrFile_Url, ref OHWRequest))
                {
                    varODownLoadObject.OHWRequest = OHWRequest;
                    if (Class_BGDLManageObject.OPublicDownLoad.CreateHttpWebResponse(varODownLoadObject.ResourceChild.LDownLoad_num, ref LDownLoad_tot_byte, varODownLoadObject.OHWRequest, ref OHWResponse))
                    {
                        OHWResponse.Close();    // 只需要长度，关闭连接
                        varODownLoadObject.ResourceChild.LDownLoad_num = LDownLoad_tot_byte;
                        varODownLoadObject.ResourceChild.LDownLoad_Sum = LDownLoad_tot_byte;
                        // The pack's downloaded count rises by the full length and its total is
                        // recomputed from all children, so this child counts as done in the pack
                        // progress.
                        varOFGResourcePack.IDownLoadResource_Num += LDownLoad_tot_byte; // 资源下载量       设置资源下载量
                        varOFGResourcePack.IDownLoadResource_Sum = this.CountResourcePackSize(varOBGResourceChildList);           // 资源包中所有资源项应完成下载量  

                        DownLoadFinish(varOBGResourceChildList, varODownLoadObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed length request counts an error and moves the child while
                // BDownLoad_Finish stays false, so DownLoadStart goes on to download it normally.
                varODownLoadObject.ResourceChild.IExceptionNum += 1;			// 异常数+1
                varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strwaitResourcePackChildStatus;	// 设置资源包项未下载状态
                DownLoadEeditIndefx(varOBGResourceChildList, varODownLoadObject);
                Class_BGDLManageObject.StrLastException = ex.ToString();
            }
        }

        // 资源下载完成事件
        private void DownLoadFinish(Class_BGResourceChildList varOBGResourceChildList, Class_DownLoadObject varODownLoadObject)
        {
            // The write stream is closed before LoadResourcePackData reads the pack's .dat file
            // with this child's file path and id.
            if (varODownLoadObject.OWriteStream != null)
                varODownLoadObject.OWriteStream.Close();

            // 把xml 和 data 加载到内存
            Class_BGDLManage.LoadResourcePackData(varODownLoadObject.ResourceChild.StrResourcePack_XmlPath + ".dat", varODownLoadObject.ResourceChild.StrFile_Path, varODownLoadObject.ResourceChild.StrFile_Id, 1);
            // Progress, status text, the finished flag and the green icon are set before the child
            // is moved, so RollPolingtask skips it from then on.
            varODownLoadObject.ResourceChild.IDownLoad_Schedule = 100;
            varODownLoadObject.ResourceChild.StrDownLoad_Status = Class_BGDLManage.strFinishResourcePackChildStatus;
            varODownLoadObject.ResourceChild.BDownLoad_Finish = true;
            varODownLoadObject.ResourceChild.StrFile_IcoPath = "/alriZo;Component/Resources/Images/windows/star_green.png";
            DownLoadEeditIndefx(varOBGResourceChildList, varODownLoadObject);
            return;
        }

        // 包中资源子项 ICON 状态或者进度修改方法
        private void DownLoadEeditIndefx(Class_BGResourceChildList varOBGResourceChildList, Class_DownLoadObject varODownLoadObject)
        {
            // Removing and re-adding the child places it at the end of its list, which the i_skip
            // loop in RollPolingtask relies on to reach the next child.
            varOBGResourceChildList.RemoveBGResourceChildList(varODownLoadObject.ResourceChild);         // 移除此对象
            varOBGResourceChildList.AddBGResourceChildList(varODownLoadObject.ResourceChild);		            // 保存修改的属性值
        }

        private long CountResourcePackSize(Class_BGResourceChildList varOBGResourceChildList)
        {
            // Sums LDownLoad_Sum over all children; for example totals of 100, 200 and 0 give 300.
            return varOBGResourceChildList.BGResourceChildList.Select(BGResourceChild => BGResourceChild.LDownLoad_Sum).Sum();
        }

        private bool DisposeDownLoadResource(Class_DownLoadObject varODownLoadObject)
        {
            // Stops at the first close or abort that throws and returns false, leaving the later
            // items in this order untouched; true means all four steps ran.
            try
            {
                if (varODownLoadObject.OHWResponse != null)
                    varODownLoadObject.OHWResponse.Close();
                if (varODownLoadObject.OHWRequest != null)
                    varODownLoadObject.OHWRequest.Abort();
                if (varODownLoadObject.OReadStream != null)
                    varODownLoadObject.OReadStream.Close();
                if (varODownLoadObject.OWriteStream != null)
                    varODownLoadObject.OWriteStream.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
} 
