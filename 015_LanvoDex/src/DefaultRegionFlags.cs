/*
 * Splits a packed flag word into a default pixel value from bit 2 and a two-bit combination
 * operator from bits 3 and 4, and keeps the raw word.
 */
using LanvoDex.General.Render.Decode.JBIG2;

internal class DefaultRegionFlags : JBIG2BaseFlags
{
    internal const string DefaultPixelValue = "DEFAULT_PIXEL_VALUE";
    internal const string DefaultCombinationOperator = "DEFAULT_COMBINATION_OPERATOR";

    public override void setFlags(int flags)
    {
        this.flagsAsInt = flags;
        this.flags.Add(DefaultPixelValue, flags >> 2 & 1);
        // For flags 28, 28 >> 2 & 1 is 1 and 28 >> 3 & 3 is 3.
        this.flags.Add(DefaultCombinationOperator, flags >> 3 & 3);
    }
}
