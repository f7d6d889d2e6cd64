internal partial class SettingsAdapter : IFlag
{
    internal SettingsAdapter(FontBase2 fontData)
    {
        font = fontData;
    }

    /// <summary>
    /// Read from the head table's header on each access; no value is cached.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return font.GetHeadTable().Header().Flag;
        }
    }

    /// <summary>
    /// The explicit IFlag member just forwards to Enabled.
    /// </summary>
    bool IFlag.GetFlag() => this.Enabled;

    public long Size
    {
        get
        {
            // Fetched from the target's metrics on every read.
            return font.Target.Metrics().GetSize();
        }
    }
}
