/// <summary>
/// Holds an enabled flag that can be changed, next to one ExportSettings instance that is created
/// once and never replaced.
/// </summary>
internal class ExportOptions
{
    private bool isEnabled;
    private readonly ExportSettings options = new ExportSettings();

    public ExportSettings Options
    {
        get { return options; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
}
