// CSS keyword set JustifyContent, with the members its callers name (order as in JustifyContentConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum JustifyContent
    {
        FlexStart,
        FlexEnd,
        Center,
        SpaceBetween,
        SpaceAround
    }
}
