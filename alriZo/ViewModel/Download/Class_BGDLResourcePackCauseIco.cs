/*
 * Downloads pack icons on a background thread. WorkingStart launches a fresh thread when none is
 * alive. RollPolingtask then repeatedly scans Class_BGDLManageObject.ListBGResourcePackIco and
 * downloads each unfinished icon whose URL has not failed. It marks the icon finished on success
 * and, after every attempt, calls Class_BGDLManage.UpdataResourcePackIco for that pack. The loop
 * ends once no unfinished, non-failed icon remains, and WorkingSleep can insert a one-time pause
 * before the next attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using alriZo.Common.Download;
using alriZo.Model.FilesInfo;


namespace alriZo.ViewModel.Download
{
    public class Class_BGDLResourcePackCauseIco
    {
        /// <summary>
        /// Set while a polling thread should be running; WorkingStart returns early while it is
        /// true.
        /// </summary>
        public bool BthrRun = false;

        private Thread ThrRollPolingtask = null;
        private int ISleepTime = 0;
        /// <summary>
        /// 下载失败的图标地址（每个失败的地址都记下，轮询不再下载它）
        /// </summary>
        private List<string> ListDownLoadExceptionUrl = new List<string>();

        public Class_BGDLResourcePackCauseIco()
        {
            ThrRollPolingtask = new Thread(RollPolingtask);
        }

        public void WorkingStart()
        {
            if (ThrRollPolingtask != null && ThrRollPolingtask.IsAlive) return;
            if (BthrRun) return;

            BthrRun = true;

            ThrRollPolingtask = null;
            ThrRollPolingtask = new Thread(RollPolingtask);
            // A newly constructed thread is Unstarted, so this check always passes and the thread
            // starts.
            if (ThrRollPolingtask.ThreadState == ThreadState.Stopped || ThrRollPolingtask.ThreadState == ThreadState.Unstarted) ThrRollPolingtask.Start();
        }

        public void WorkingSleep(int varISleepTime)
        {
            if (ThrRollPolingtask == null || !ThrRollPolingtask.IsAlive) return;
            // The pause is ignored while the thread is already waiting, and values of zero or less
            // keep the earlier setting; WorkingSleep(5000) during a pass makes the next attempt
            // wait 5000 ms.
            if (ThrRollPolingtask.ThreadState == ThreadState.WaitSleepJoin) return;
            if (varISleepTime > 0) ISleepTime = varISleepTime;
        }

        public void WorkingStop()
        {
            if (ThrRollPolingtask != null && ThrRollPolingtask.IsAlive)
            {
                if (ThrRollPolingtask.ThreadState != ThreadState.Stopped)
                {
                    BthrRun = false;
                    ThrRollPolingtask.Abort();
                }
            }
        }

        /// <summary>
        /// Repeats passes over the icon list until no unfinished icon is left apart from those
        /// whose download failed.
        /// </summary>
        private void RollPolingtask()
        {
            bool BwhileRun = true;
            while (BwhileRun)
            {
                IEnumerable<Class_BGResourceIco> query;

                lock (Class_BGDLManageObject.ListBGResourcePackIco)
                {
                    // The URLs that failed are skipped here, so bad icons cannot keep the loop
                    // going forever.
                    query = (from DownLoadIcoSouceData in Class_BGDLManageObject.ListBGResourcePackIco where !ListDownLoadExceptionUrl.Contains(DownLoadIcoSouceData.StrIcoSourcePath) && DownLoadIcoSouceData.BFinish == false select DownLoadIcoSouceData);
                    // The query is deferred, so Count runs it here inside the lock; break leaves
                    // the outer while loop.
                    if (query.Count() == 0)
                    {
                        BwhileRun = false;
                        break;
                    }
                }

                // Walks the list by index without holding the lock, rereading Count on every step.
                for (int IRow=0; IRow < Class_BGDLManageObject.ListBGResourcePackIco.Count; IRow++)
                {
                    // Joining its own thread cannot finish early, so this acts as a pause of
                    // ISleepTime ms; resetting the value to 0 limits the delay to a single
                    // attempt.
                    ThrRollPolingtask.Join(ISleepTime);
                    ISleepTime = 0;

                    if (!ListDownLoadExceptionUrl.Contains(Class_BGDLManageObject.ListBGResourcePackIco[IRow].StrIcoSourcePath) && Class_BGDLManageObject.ListBGResourcePackIco[IRow].BFinish == false)
                    {
                        if (IcoDownload(Class_BGDLManageObject.ListBGResourcePackIco[IRow].StrIcoSourcePath, Class_BGDLManageObject.ListBGResourcePackIco[IRow].StrIcoCausePath))
                            Class_BGDLManageObject.ListBGResourcePackIco[IRow].BFinish = true;

                        // Runs after every attempt, success or failure, so the pack's icon state
                        // is refreshed either way.
                        Class_BGDLManage.UpdataResourcePackIco(Class_BGDLManageObject.ListBGResourcePackIco[IRow].StrResourcePackId);
                    }
                }
            }

            // Runs on the worker itself, so BthrRun is cleared and the thread aborts itself;
            // without this, BthrRun would stay true and later WorkingStart calls would return at
            // once.
            WorkingStop();
        }

        private bool IcoDownload(String varSUrl, String varSIcoPath)
        {
            bool BresultIcoDownload = false;
            // The URL is recorded as failed before any step runs and is removed only after
            // WriteFile succeeds, so failure at any stage leaves it excluded from later passes.
            ListDownLoadExceptionUrl.Add(varSUrl);

            System.Net.HttpWebRequest HWRcreate = null;
            System.Net.HttpWebResponse HWRresponse = null;
            System.IO.Stream STMwriter = null;

            if (Class_BGDLManageObject.OPublicDownLoad.CreateHttpWebRequest(varSUrl, ref HWRcreate))
            {
                Int64 ILimitTemp = 0;
                if (Class_BGDLManageObject.OPublicDownLoad.CreateHttpWebResponse(0, ref ILimitTemp, HWRcreate, ref HWRresponse))
                {
                    if (Class_BGDLManageObject.OPublicDownLoad.CreateFileStream(varSIcoPath, ref STMwriter))
                    { 
                        if (Class_BGDLManageObject.OPublicDownLoad.WriteFile(STMwriter, HWRresponse))
                        {
                            ListDownLoadExceptionUrl.Remove(varSUrl);
                            BresultIcoDownload = true;
                        }
                    }
                }
            }

            // Cleanup runs on every path; each object is checked for null because an earlier step
            // may have failed before creating it.
            if (HWRresponse != null) HWRresponse.Close();
            if (HWRcreate != null) HWRcreate.Abort();
            if (STMwriter != null) STMwriter.Close();

            return BresultIcoDownload;
        }
    }
}
