/// <summary>
/// Same two ColorValue2 fields as RangePair, plus a private palette.
/// </summary>
internal class RangePairSecondary
{
    internal ColorValue2 first;
    internal ColorValue2 second;
    private ColorPalette6 palette;
}
