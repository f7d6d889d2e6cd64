// CSS keyword set DropInitialBeforeAdjust, with the members its callers name (order as in DropInitialBeforeAdjustConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum DropInitialBeforeAdjust
    {
        BeforeEdge,
        TextBeforeEdge,
        Central,
        Middle,
        Hanging,
        Mathematical
    }
}
