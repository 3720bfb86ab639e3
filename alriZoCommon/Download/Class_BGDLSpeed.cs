namespace alriZo.Common.Download
{
    /// <summary>
    /// 当前下载速度（速度计时器每秒写入，下载线程读出显示到资源包）
    /// </summary>
    public class Class_BGDLSpeed
    {
        /// <summary>
        /// 下载速度显示文字
        /// </summary>
        public string StrSpeed { get; set; } = "";
    }
}
