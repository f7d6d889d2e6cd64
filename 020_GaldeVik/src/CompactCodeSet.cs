/// <summary>
/// Reuses all of PrimaryCodeSet's tables and width rules, overriding only Orientation to report
/// Itf14, and keeps its own lazily created single instance.
/// </summary>
internal class CompactCodeSet : PrimaryCodeSet
{
    private static CompactCodeSet instance;

    internal static CompactCodeSet Instance()
    {
        if (instance == null)
        {
            instance = new CompactCodeSet();
        }
        return instance;
    }

    internal override EncodingMode Orientation()
    {
        return EncodingMode.Itf14;
    }
}
