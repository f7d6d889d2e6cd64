using System.Configuration;

namespace VENOM.My
{
    /// <summary>
    /// The application's settings, as the VB "My" framework generated them: the sender address is
    /// kept per user; the quote site's address is set in VENOM.exe.config.
    /// </summary>
    internal sealed class MySettings : ApplicationSettingsBase
    {
        private static readonly MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

        public static MySettings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SenderEmail
        {
            get => (string)this["SenderEmail"];
            set => this["SenderEmail"] = value;
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://sales.example/salesux/quote/internal/US/EN/")]
        public string QuoteBaseUrl => (string)this["QuoteBaseUrl"];
    }

    internal static class MySettingsProperty
    {
        internal static MySettings Settings => MySettings.Default;
    }
}
