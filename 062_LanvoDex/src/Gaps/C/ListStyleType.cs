// CSS keyword set ListStyleType, with the members its callers name (order as in ListStyleTypeParser.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ListStyleType
    {
        Disc,
        Circle,
        Square,
        Decimal,
        DecimalLeadingZero,
        LowerRoman,
        UpperRoman,
        LowerGreek,
        LowerLatin,
        UpperLatin,
        Armenian,
        Georgian,
        LowerAlpha,
        UpperAlpha,
        None
    }
}
