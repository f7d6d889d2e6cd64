// CSS keyword set FontVariantEastAsian, with the members its callers name (order as in FontVariantEastAsianCssParser.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariantEastAsian
    {
        Normal,
        Jis78,
        Jis83,
        Jis90,
        Jis04,
        Simplified,
        Traditional,
        FullWidth,
        ProportionalWidth,
        Ruby
    }
}
