/// <summary>
/// Holds a Configuration, created at construction, which GetSettings returns and SetSettings
/// replaces.
/// </summary>
internal class ConfigHolder
{
    private Configuration settings;

    public ConfigHolder()
    {
        this.SetSettings(new Configuration());
    }
    public Configuration GetSettings()
    {
        return settings;
    }
    public void SetSettings(Configuration value)
    {
        settings = value;
    }
}
