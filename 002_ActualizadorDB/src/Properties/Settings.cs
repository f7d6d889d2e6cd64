// The addresses the program reaches: the AutoServicio connection strings and the web services' base URLs.
// The defaults are the ones the code named; ActualizadorDB.exe.config points them at this machine.
namespace ActualizadorDB.Properties
{
    internal sealed partial class Settings
    {
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("Data Source=sqlserver.example,57209;Initial Catalog=AutoServicio;User ID=sa;Password=CHANGE_ME;")]
        public string MainConn => (string)this["MainConn"];

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("Data Source = db.example,57209; Min Pool Size = 0; Max Pool Size = 10024; Pooling = true; Initial Catalog = AutoServicio; Persist Security Info = False; User ID = sa; Password = <PASSWORD>; Connect Timeout = 40")]
        public string LookUpConn => (string)this["LookUpConn"];

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("https://auth.example")]
        public string AuthUrl => (string)this["AuthUrl"];

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("https://api.example")]
        public string ApiUrl => (string)this["ApiUrl"];
    }
}
