/// <summary>
/// Holds two IScaleProvider arrays given to the constructor; GetFirst and GetSecond return those
/// same array references, not copies.
/// </summary>
internal class GlyphRun
{
    internal IScaleProvider[] secondItems;
    internal IScaleProvider[] firstItems;

    internal IScaleProvider[] GetFirst()
    {
        return firstItems;
    }

    internal IScaleProvider[] GetSecond()
    {
        return secondItems;
    }

    public GlyphRun(IScaleProvider[] first, IScaleProvider[] second)
    {
        firstItems = first;
        secondItems = second;
    }
}
