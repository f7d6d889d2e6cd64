// CSS keyword set AlignItems, with the members its callers name (order as in AlignItemsConverter.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AlignItems
    {
        FlexStart,
        FlexEnd,
        Center,
        Baseline,
        Stretch
    }
}
