/// <summary>
/// Holds three short locale identifiers with preset defaults, each freely settable; Copy uses
/// MemberwiseClone, which for these value fields yields an independent copy.
/// </summary>
internal class LocaleIds
{
    private short primaryLocale = 1025;
    private short secondaryLocale = 2052;
    private short tertiaryLocale = 1033;

    public short PrimaryLocale
    {
        get { return primaryLocale; }
        set { primaryLocale = value; }
    }

    public short SecondaryLocale
    {
        get { return secondaryLocale; }
        set { secondaryLocale = value; }
    }

    public short TertiaryLocale
    {
        get { return tertiaryLocale; }
        set { tertiaryLocale = value; }
    }

    public LocaleIds Copy()
    {
        return (LocaleIds)MemberwiseClone();
    }
}
