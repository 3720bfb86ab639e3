/*
 * Keeps the main program's user settings through ApplicationSettingsBase, with one shared
 * synchronized instance and a user-scoped flag that defaults to false.
 */
namespace alriZo.Properties
{
    /// <summary>
    /// 主程序的用户设置
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that calls from several threads are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 自动下载
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoDowload
        {
            // The indexer key must match the property name, because ApplicationSettingsBase finds
            // the setting by that name.
            get { return ((bool)(this["AutoDowload"])); }
            set { this["AutoDowload"] = value; }
        }
    }
}
