// CSS keyword set DropInitialAfterAdjust, with the members its callers name (order as in DropInitialAfterAdjustConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum DropInitialAfterAdjust
    {
        TextAfterEdge,
        Middle,
        Hanging,
        Ideographic,
        Alphabetic,
        Mathematical,
        Central,
        AfterEdge
    }
}
