// CSS keyword set AlignContent, with the members its callers name (order as in AlignContentConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AlignContent
    {
        FlexStart,
        FlexEnd,
        Center,
        SpaceBetween,
        SpaceAround,
        Stretch
    }
}
