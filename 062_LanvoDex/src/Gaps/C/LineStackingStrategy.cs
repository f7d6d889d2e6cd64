// CSS keyword set LineStackingStrategy, with the members its callers name (order as in PrivateImplementationDetails.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum LineStackingStrategy
    {
        InlineLineHeight,
        BlockLineHeight,
        MaxHeight,
        GridHeight
    }
}
