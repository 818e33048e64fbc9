/*
 * Typed access to the program's settings through one shared instance, Default. Each property reads
 * and writes by name through the ApplicationSettingsBase indexer, so the string in this["..."]
 * must match the property name. The user-scoped values ISldtui, ShowLog, IsLogin and MacCode have
 * setters; the application-scoped ones are read-only here. Values set at run time stay in memory
 * unless Save is called, and this class does not call it.
 */
namespace GALMEREX.Properties
{
    /// <summary>
    /// 程序设置，默认值见 App.config
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a wrapper whose reads and writes are serialized across threads;
        /// every caller shares this one wrapper through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 是否由启动器启动
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ISldtui
        {
            get { return ((bool)(this["ISldtui"])); }
            set { this["ISldtui"] = value; }
        }

        /// <summary>
        /// 是否显示系统日志
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowLog
        {
            get { return ((bool)(this["ShowLog"])); }
            set { this["ShowLog"] = value; }
        }

        /// <summary>
        /// 测试模式（跳过登录）
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Test
        {
            // Application-scoped settings have no setter, so Test can only be changed in the
            // config file, not at run time.
            get { return ((bool)(this["Test"])); }
        }

        /// <summary>
        /// 是否登录成功
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsLogin
        {
            get { return ((bool)(this["IsLogin"])); }
            // Written by LoginFormNew: it becomes true only when the server's reply, trimmed, is
            // exactly 1.
            set { this["IsLogin"] = value; }
        }

        /// <summary>
        /// 白名单用户不自动回复
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WithoutReplyWhitList
        {
            get { return ((bool)(this["WithoutReplyWhitList"])); }
        }

        /// <summary>
        /// 程序名称
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GALMEREX")]
        public string ProName
        {
            get { return ((string)(this["ProName"])); }
        }

        /// <summary>
        /// 服务器地址（以/结尾）
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:18080/")]
        public string ServerPath
        {
            get { return ((string)(this["ServerPath"])); }
        }

        /// <summary>
        /// 当前版本
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0")]
        public string ver
        {
            get { return ((string)(this["ver"])); }
        }

        /// <summary>
        /// 机器码
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MacCode
        {
            get { return ((string)(this["MacCode"])); }
            // Defaults to empty and is sent unchanged in the login body, so an empty value posts
            // mac= with nothing after it.
            set { this["MacCode"] = value; }
        }

        /// <summary>
        /// 申请计划的理由
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("申请推广该商品")]
        public string reason
        {
            get { return ((string)(this["reason"])); }
        }
    }
}
