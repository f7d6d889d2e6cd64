using System.CodeDom.Compiler;
using System.Configuration;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
internal sealed class AppSettings : ApplicationSettingsBase
{
    private static AppSettings defaultInstance;

    public static AppSettings Instance
    {
        get { return defaultInstance; }
    }

    static AppSettings()
    {
        defaultInstance = ((AppSettings)(SettingsBase.Synchronized(new AppSettings())));
    }
}
