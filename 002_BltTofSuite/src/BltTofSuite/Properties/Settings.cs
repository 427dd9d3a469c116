// The suite's user settings (ApplicationSettingsBase), in their plainest form: one property a setting.
namespace Blt_Tof_Suite.Properties
{
    /// <summary>
    /// ApplicationSettingsBase finds each property through its UserScopedSetting attribute and keys
    /// the value by the property name, so the text inside this[...] must equal the property name
    /// exactly; otherwise the indexer throws for an unknown setting. User-scoped values can be
    /// changed at run time and are kept per user once Save is called.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks the instance for locked access and returns it, which the cast turns
        /// back into Settings; the static initializer builds this one shared instance on first use
        /// of the class.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// With an empty default, ApplicationVersion reads as the empty string until something
        /// assigns it.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string ApplicationVersion { get { return (string)this["ApplicationVersion"]; } set { this["ApplicationVersion"] = value; } }
        /// <summary>
        /// The default text is turned into a Point by its type converter: "100, 100" gives X 100
        /// and Y 100.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("100, 100")]
        public System.Drawing.Point mainPos { get { return (System.Drawing.Point)this["mainPos"]; } set { this["mainPos"] = value; } }
        /// <summary>
        /// Likewise "450, 600" becomes a Size with Width 450 and Height 600.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("450, 600")]
        public System.Drawing.Size mainSize { get { return (System.Drawing.Size)this["mainSize"]; } set { this["mainSize"] = value; } }
        /// <summary>
        /// Stored as a plain int, so any mapping of the number to a mode is left to the code that
        /// reads it.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("2")]
        public int programMode { get { return (int)this["programMode"]; } set { this["programMode"] = value; } }
        /// <summary>
        /// Bool defaults are parsed from "True" and "False", so firstStart reads true until another
        /// value is stored.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("True")]
        public bool firstStart { get { return (bool)this["firstStart"]; } set { this["firstStart"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool mirrorData { get { return (bool)this["mirrorData"]; } set { this["mirrorData"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool rotate180Data { get { return (bool)this["rotate180Data"]; } set { this["rotate180Data"] = value; } }
        /// <summary>
        /// As a saved setting, connected returns whatever value was last saved.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("False")]
        public bool connected { get { return (bool)this["connected"]; } set { this["connected"] = value; } }
        /// <summary>
        /// The device type is kept as text; the default equals the name DeviceType.BtaEthLibDevice,
        /// so getting the enum value takes a parse by name.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("BtaEthLibDevice")]
        public string deviceTypeToOpen { get { return (string)this["deviceTypeToOpen"]; } set { this["deviceTypeToOpen"] = value; } }
        /// <summary>
        /// Addresses and ports are strings, not IPAddress or int, so nothing checks them here and
        /// callers parse them. The defaults match the example's loopback setup: UDP data 10002,
        /// control out 10003, control in 10004.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string udpDataIpAddr { get { return (string)this["udpDataIpAddr"]; } set { this["udpDataIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10002")]
        public string udpDataPort { get { return (string)this["udpDataPort"]; } set { this["udpDataPort"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string udpControlOutIpAddr { get { return (string)this["udpControlOutIpAddr"]; } set { this["udpControlOutIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10003")]
        public string udpControlOutPort { get { return (string)this["udpControlOutPort"]; } set { this["udpControlOutPort"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string udpControlInIpAddr { get { return (string)this["udpControlInIpAddr"]; } set { this["udpControlInIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10004")]
        public string udpControlInPort { get { return (string)this["udpControlInPort"]; } set { this["udpControlInPort"] = value; } }
        /// <summary>
        /// Device address plus TCP data port 10005 and control port 10001, again as unparsed text.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string deviceIpAddr { get { return (string)this["deviceIpAddr"]; } set { this["deviceIpAddr"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10005")]
        public string tcpDataPort { get { return (string)this["tcpDataPort"]; } set { this["tcpDataPort"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("10001")]
        public string tcpControlPort { get { return (string)this["tcpControlPort"]; } set { this["tcpControlPort"] = value; } }
        /// <summary>
        /// Unlike the string UART settings around it, uartPortName is an int, defaulting to 0.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public int uartPortName { get { return (int)this["uartPortName"]; } set { this["uartPortName"] = value; } }
        /// <summary>
        /// Baud rate and data bits are strings, 115200 and 8 by default, and need int parsing
        /// before use.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("115200")]
        public string uartBaudRate { get { return (string)this["uartBaudRate"]; } set { this["uartBaudRate"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("8")]
        public string uartDataBits { get { return (string)this["uartDataBits"]; } set { this["uartDataBits"] = value; } }
        /// <summary>
        /// Stop bits and parity are ints defaulting to 0; what each number stands for is left to
        /// the code that reads them.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public int uartStopBits { get { return (int)this["uartStopBits"]; } set { this["uartStopBits"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public int uartParity { get { return (int)this["uartParity"]; } set { this["uartParity"] = value; } }
        /// <summary>
        /// Transmitter and receiver addresses default to "1" and "2" as text.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("1")]
        public string uartTransmitterAddress { get { return (string)this["uartTransmitterAddress"]; } set { this["uartTransmitterAddress"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("2")]
        public string uartReceiverAddress { get { return (string)this["uartReceiverAddress"]; } set { this["uartReceiverAddress"] = value; } }
        /// <summary>
        /// With an empty default, bltstreamFilename stays the empty string until it is set.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string bltstreamFilename { get { return (string)this["bltstreamFilename"]; } set { this["bltstreamFilename"] = value; } }
        /// <summary>
        /// frameQueueMode is an int, default 0, while the queue length beside it is a string.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public int frameQueueMode { get { return (int)this["frameQueueMode"]; } set { this["frameQueueMode"] = value; } }
        /// <summary>
        /// The default queue length "5" is text and needs int parsing.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("5")]
        public string frameQueueLength { get { return (string)this["frameQueueLength"]; } set { this["frameQueueLength"] = value; } }
        /// <summary>
        /// averageWindowLength defaults to "0"; the example sets 1 in its own config instead.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public string averageWindowLength { get { return (string)this["averageWindowLength"]; } set { this["averageWindowLength"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("5")]
        public string verbosity { get { return (string)this["verbosity"]; } set { this["verbosity"] = value; } }
        /// <summary>
        /// pon starts empty and serialNumber starts as "0", both as strings.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string pon { get { return (string)this["pon"]; } set { this["pon"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public string serialNumber { get { return (string)this["serialNumber"]; } set { this["serialNumber"] = value; } }
        /// <summary>
        /// The three file-name settings all default to empty strings.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string calibFileName { get { return (string)this["calibFileName"]; } set { this["calibFileName"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string zFactorsFileName { get { return (string)this["zFactorsFileName"]; } set { this["zFactorsFileName"] = value; } }
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("")]
        public string wigglingFileName { get { return (string)this["wigglingFileName"]; } set { this["wigglingFileName"] = value; } }
        /// <summary>
        /// frameMode is an int defaulting to 0.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("0")]
        public int frameMode { get { return (int)this["frameMode"]; } set { this["frameMode"] = value; } }
        /// <summary>
        /// useFrameArrived parses from "True", so it is on by default.
        /// </summary>
        [System.Configuration.UserScopedSetting, System.Configuration.DefaultSettingValue("True")]
        public bool useFrameArrived { get { return (bool)this["useFrameArrived"]; } set { this["useFrameArrived"] = value; } }
    }
}
