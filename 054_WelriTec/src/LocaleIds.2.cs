internal partial class LocaleIds
{
    /// <summary>
    /// Each locale starts at a fixed default and changes only through its setter. The values are
    /// stored as short, so they cannot exceed 32767.
    /// </summary>
    private short defaultLocale = 1025;
    private short alternateLocale = 2052;
    private short fallbackLocale = 1033;
    public short DefaultLocale()
    {
        return defaultLocale;
    }
    public void SetDefaultLocale(short value)
    {
        defaultLocale = value;
    }
    public short AlternateLocale()
    {
        return alternateLocale;
    }
    public void SetAlternateLocale(short value)
    {
        alternateLocale = value;
    }
    public short FallbackLocale()
    {
        return fallbackLocale;
    }
    public void SetFallbackLocale(short value)
    {
        fallbackLocale = value;
    }
}
