// CSS keyword set FontVariantNumeric, with the members its callers name (order as in FontVariantNumericCodec.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariantNumeric
    {
        Normal,
        LiningNums,
        OldstyleNums,
        ProportionalNums,
        TabularNums,
        DiagonalFractions,
        StackedFractions,
        Ordinal,
        SlashedZero,
        Initial
    }
}
