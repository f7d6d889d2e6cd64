// The library-wide settings its built users read (024 ActionInfo: the default title of a property-tree entry; 024 RangeMeasureConverter: the tolerance of its range tests): one shared instance.
internal class AppConfig
{
    private static readonly AppConfig instance = new AppConfig();

    private string defaultTitle = string.Empty;

    private double tolerance;

    public static AppConfig GetInstance()
    {
        return instance;
    }

    public string GetDefaultTitle()
    {
        return defaultTitle;
    }

    public double GetTolerance()
    {
        return tolerance;
    }
}
