// CSS keyword set Break, with the members its callers name (order as in BreakConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Break
    {
        Left,
        Right,
        Column,
        Auto,
        Always,
        Avoid,
        Page,
        AvoidColumn,
        AvoidPage
    }
}
