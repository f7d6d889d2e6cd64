/// <summary>
/// Stores a SectionProperties reference, an enabled flag, a ratio and a limit, each read and
/// written through a Get/Set pair that does no checks.
/// </summary>
internal class DisplaySettings : BaseNode
{
    private SectionProperties settings;
    private float ratio;
    private float limit;

    internal SectionProperties GetSetting()
    {
        return settings;
    }

    internal void SetSetting(SectionProperties value)
    {
        settings = value;
    }

    internal bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    internal float GetRatio()
    {
        return this.ratio;
    }

    internal void SetRatio(float value)
    {
        this.ratio = value;
    }

    internal float GetLimit()
    {
        return this.limit;
    }

    internal void SetLimit(float value)
    {
        this.limit = value;
    }

    /// <summary>
    /// Starts true, so a new instance reports enabled, while settings starts null and ratio and
    /// limit start at 0.
    /// </summary>
    private bool isEnabled = true;

    public DisplaySettings()
    {
    }
}
