// GarleDex's user settings (ApplicationSettingsBase), in their plainest form: one property a setting.
namespace GarleDex.Properties
{
    /// <summary>
    /// Each property reads and writes the base indexer under its own name and casts the result to
    /// its declared type, so key and name must stay identical.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// The getter-only auto-property is initialized once with a synchronized wrapper, cast back
        /// from the SettingsBase that Synchronized returns.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string ApplicationVersion { get { return (string)this["ApplicationVersion"]; } set { this["ApplicationVersion"] = value; } }
        /// <summary>
        /// dataConnectionMode and controlCrcMode are plain ints, defaulting to 0 and 1, and this
        /// class does not limit them to any range.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public int dataConnectionMode { get { return (int)this["dataConnectionMode"]; } set { this["dataConnectionMode"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string udpDataIpAddr { get { return (string)this["udpDataIpAddr"]; } set { this["udpDataIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10002")]
        public string udpDataPort { get { return (string)this["udpDataPort"]; } set { this["udpDataPort"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string tcpDataIpAddr { get { return (string)this["tcpDataIpAddr"]; } set { this["tcpDataIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10002")]
        public string tcpDataPort { get { return (string)this["tcpDataPort"]; } set { this["tcpDataPort"] = value; } }
        /// <summary>
        /// The control endpoint defaults to port 10001, which is separate from the data port 10002.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string controlIpAddr { get { return (string)this["controlIpAddr"]; } set { this["controlIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10001")]
        public string controlPort { get { return (string)this["controlPort"]; } set { this["controlPort"] = value; } }
        /// <summary>
        /// Timeout, alive-message interval and tries per task are stored as strings, with defaults
        /// "10", "-1" and "3", and nothing here converts them.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10")]
        public string controlConnectionTimeout { get { return (string)this["controlConnectionTimeout"]; } set { this["controlConnectionTimeout"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("-1")]
        public string controlAliveMsgInterval { get { return (string)this["controlAliveMsgInterval"]; } set { this["controlAliveMsgInterval"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("3")]
        public string controlNofTriesPerTask { get { return (string)this["controlNofTriesPerTask"]; } set { this["controlNofTriesPerTask"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("1")]
        public int controlCrcMode { get { return (int)this["controlCrcMode"]; } set { this["controlCrcMode"] = value; } }
        /// <summary>
        /// The Point and Size type converters turn "100, 100" into Point(100, 100) and "420, 620"
        /// into a Size with width 420 and height 620.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("100, 100")]
        public System.Drawing.Point mainPos { get { return (System.Drawing.Point)this["mainPos"]; } set { this["mainPos"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("420, 620")]
        public System.Drawing.Size mainSize { get { return (System.Drawing.Size)this["mainSize"]; } set { this["mainSize"] = value; } }
    }
}
