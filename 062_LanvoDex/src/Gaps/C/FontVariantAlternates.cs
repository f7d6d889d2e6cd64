// CSS keyword set FontVariantAlternates, with the members its callers name (order as in FontVariantAlternatesConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontVariantAlternates
    {
        Normal,
        Stylistic,
        HistoricalForms,
        Styleset,
        CharacterVariant,
        Swash,
        Ornaments,
        Annotation,
        Initial
    }
}
