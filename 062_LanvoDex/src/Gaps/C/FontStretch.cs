// CSS keyword set FontStretch, with the members its callers name (order as in FontStretchConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontStretch
    {
        Normal,
        UltraCondensed,
        ExtraCondensed,
        Condensed,
        SemiCondensed,
        SemiExpanded,
        Expanded,
        ExtraExpanded,
        UltraExpanded
    }
}
