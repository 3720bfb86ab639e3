namespace alriZo.ViewModel.Local.List
{
    /// <summary>
    /// 文件过滤器：名称与扩展名列表（如 *.mp4|*.avi）
    /// </summary>
    public class alriZoFilter
    {
        /// <summary>
        /// 过滤器名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 扩展名列表
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 搜索时以扩展名列表作为所选的值
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
