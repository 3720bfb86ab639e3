/*
 * Measures download speed once a second on the WPF UI thread. Callers keep LDownloadBytes updated
 * with the running total of bytes downloaded. WorkingStart creates and starts a DispatcherTimer
 * through the application dispatcher. Each tick turns the bytes gained since the previous tick
 * into bytes per second, then publishes the formatted value to
 * Class_BGDLManageObject.OBGDLSpeed.StrSpeed. WorkingStop uses the timer field, which exists only
 * after WorkingStart has run, so the two must be called in that order.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using alriZo.ViewModel.Download;
using alriZo.Model.FilesInfo;

namespace alriZo.Download
{
    public class Class_BGDLCountSpeed
    {
        DispatcherTimer timer;
        #region 属性
        /// <summary>
        /// 是否运行
        /// </summary>
        public bool BRun = false;
        /// <summary>
        /// 时间
        /// </summary>
        int interval = 1000;

        /// <summary>
        /// 上次下载到文件的大小
        /// </summary>
        long ldownloadedBytes = 0;

        /// <summary>
        /// 下载文件的大小
        /// </summary>
        long lDownloadBytes = 0;
        public long LdownloadedBytes
        {
            get { return ldownloadedBytes; }
            set { ldownloadedBytes = value; }
        }

        public long LDownloadBytes
        {
            get { return lDownloadBytes; }
            set { lDownloadBytes = value; }
        }
        private double speed;
        public double Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        #endregion

        public void WorkingStop()
        {
            timer.Stop();
            BRun = false;
        }
        public void WorkingStart()
        {
            Application.Current.Dispatcher.Invoke(
                              System.Windows.Threading.DispatcherPriority.Background,
                              new Action(
                              delegate
                              {
                                  timer = new DispatcherTimer();
                                  timer.Interval = TimeSpan.FromMilliseconds(interval);
                                  timer.Tick += new EventHandler(timer_Tick);
                                  timer.Start();

                                  BRun = true;
                              }));
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // The tick passes the timer's own interval, so the computed rate matches the real
            // sampling period as long as interval and the timer stay in step.
            InitSpeed(interval);
            Class_BGDLManageObject.OBGDLSpeed.StrSpeed = Class_ConvertSpeed.GetAutoSizeString(Speed, 1);
        }

        #region 辅助方法
        /// <summary>
        /// 初始化下载速度
        /// </summary>
        /// <param name="milliseconds">周期时间(毫秒)</param>
        public void InitSpeed(int milliseconds)
        {
            // A zero or negative period returns early, so Speed and the last-sample total keep
            // their previous values.
            if (milliseconds <= 0)
                return;
            lock (syncObject)
            {

                //瞬时下载大小 = 总下载大小 - 上次下载到文件的大小
                long speed_per_interval = LDownloadBytes - LdownloadedBytes;
                //下载速度 = 瞬时下载大小 / 周期时间
                Speed = speed_per_interval * 1000d / milliseconds;

                //更新上次下载到文件的大小
                LdownloadedBytes = LDownloadBytes;
            }
        }
        #endregion

        /// <summary>
        /// The lock object is static, so InitSpeed calls on different instances also wait for each
        /// other, not just calls on the same instance.
        /// </summary>
        static object syncObject = new object();
    }
}
