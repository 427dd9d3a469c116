/*
 * Keeps the visualizer's user-scoped settings as typed properties over ApplicationSettingsBase's
 * string-keyed store. Every getter casts the stored object to the declared type, and every setter
 * writes the value back under the same key. One shared instance is reached through Default. Each
 * of the two picture panes has its own channel index and its own color-map settings: auto and
 * smooth flags, plus min and max kept as strings.
 */
using System.Configuration;

namespace EvdeLix.Properties
{
    // The visualizer's user settings: restored when the window loads, saved when it closes.
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a SettingsBase whose property accesses are synchronized, hence the
        /// cast back to Settings; as a static field initializer it is built once, before the class
        /// is first used.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        // mono writes a string setting that still holds its default value as empty: each one is set before saving
        public override void Save()
        {
            // Properties holds every setting declared below, and reading through the indexer loads
            // the value, default included, before it is written back; the loop has to finish
            // before base.Save so that the rewritten values are the ones stored.
            foreach (SettingsProperty property in Properties)
                this[property.Name] = this[property.Name];
            base.Save();
        }

        /// <summary>
        /// The indexer key must match the property name exactly, as in every property below; a
        /// different key would not reach this setting.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ApplicationVersion
        {
            get { return (string)this["ApplicationVersion"]; }
            set { this["ApplicationVersion"] = value; }
        }

        /// <summary>
        /// DefaultSettingValue text is converted to the property type, so "0, 0" becomes Point(0,
        /// 0) and "815, 750" below becomes a Size with width 815 and height 750.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public global::System.Drawing.Point mainPos
        {
            get { return (global::System.Drawing.Point)this["mainPos"]; }
            set { this["mainPos"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("815, 750")]
        public global::System.Drawing.Size mainSize
        {
            get { return (global::System.Drawing.Size)this["mainSize"]; }
            set { this["mainSize"] = value; }
        }

        /// <summary>
        /// pic0Channel and pic1Channel default to 0 and 1, so the two panes start on different
        /// channel indices.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int pic0Channel
        {
            get { return (int)this["pic0Channel"]; }
            set { this["pic0Channel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int pic1Channel
        {
            get { return (int)this["pic1Channel"]; }
            set { this["pic1Channel"] = value; }
        }

        /// <summary>
        /// The four customRegAddr settings are kept as text; nothing here parses or checks them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string customRegAddr0
        {
            get { return (string)this["customRegAddr0"]; }
            set { this["customRegAddr0"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string customRegAddr1
        {
            get { return (string)this["customRegAddr1"]; }
            set { this["customRegAddr1"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string customRegAddr2
        {
            get { return (string)this["customRegAddr2"]; }
            set { this["customRegAddr2"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string customRegAddr3
        {
            get { return (string)this["customRegAddr3"]; }
            set { this["customRegAddr3"] = value; }
        }

        /// <summary>
        /// For each pane, auto defaults to True and smooth to False.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool pic0ColorMapAuto
        {
            get { return (bool)this["pic0ColorMapAuto"]; }
            set { this["pic0ColorMapAuto"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool pic0ColorMapSmooth
        {
            get { return (bool)this["pic0ColorMapSmooth"]; }
            set { this["pic0ColorMapSmooth"] = value; }
        }

        /// <summary>
        /// Min and max are strings, not numbers, and this class does no parsing or range check, so
        /// text that is not a number, or a min above max, is stored as given.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string pic0ColorMapMin
        {
            get { return (string)this["pic0ColorMapMin"]; }
            set { this["pic0ColorMapMin"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1000")]
        public string pic0ColorMapMax
        {
            get { return (string)this["pic0ColorMapMax"]; }
            set { this["pic0ColorMapMax"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool pic1ColorMapAuto
        {
            get { return (bool)this["pic1ColorMapAuto"]; }
            set { this["pic1ColorMapAuto"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool pic1ColorMapSmooth
        {
            get { return (bool)this["pic1ColorMapSmooth"]; }
            set { this["pic1ColorMapSmooth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string pic1ColorMapMin
        {
            get { return (string)this["pic1ColorMapMin"]; }
            set { this["pic1ColorMapMin"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1000")]
        public string pic1ColorMapMax
        {
            get { return (string)this["pic1ColorMapMax"]; }
            set { this["pic1ColorMapMax"] = value; }
        }

        /// <summary>
        /// statsWindowWidth is also a string, default "5", with no conversion or check here.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public string statsWindowWidth
        {
            get { return (string)this["statsWindowWidth"]; }
            set { this["statsWindowWidth"] = value; }
        }
    }
}
