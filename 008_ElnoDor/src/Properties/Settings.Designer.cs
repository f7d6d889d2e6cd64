namespace ElnoDor.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        // Index of the screen Window1 plays on.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int monitor {
            get { return ((int)(this["monitor"])); }
            set { this["monitor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RUS")]
        public string lang {
            get { return ((string)(this["lang"])); }
            set { this["lang"] = value; }
        }

        // Width to height ratio of the playing screen.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.7777")]
        public double ratio {
            get { return ((double)(this["ratio"])); }
            set { this["ratio"] = value; }
        }

        // The activation key the index window compares with; none is shipped.
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string activation {
            get { return ((string)(this["activation"])); }
        }

        // Set once the program has been activated.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool first {
            get { return ((bool)(this["first"])); }
            set { this["first"] = value; }
        }
    }
}
