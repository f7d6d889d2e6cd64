// Application settings: the saved size of the terminal windows, read by main and WorkForm.
namespace Debbuger.Properties
{
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("300")]
        public string WidthForm
        {
            get { return (string)this["WidthForm"]; }
            set { this["WidthForm"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("340")]
        public string HightForm
        {
            get { return (string)this["HightForm"]; }
            set { this["HightForm"] = value; }
        }
    }
}
