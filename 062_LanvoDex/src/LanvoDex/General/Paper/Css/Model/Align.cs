// CSS keyword set Align, with the members its callers name (order as in AlignConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Align
    {
        Left,
        Center,
        Right,
        Top,
        Bottom
    }
}
