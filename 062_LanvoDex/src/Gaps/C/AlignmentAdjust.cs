// CSS keyword set AlignmentAdjust, with the members its callers name (order as in AlignmentAdjustConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AlignmentAdjust
    {
        Auto,
        Baseline,
        Hanging,
        BeforeEdge,
        TextBeforeEdge,
        Middle,
        Central,
        Mathematical,
        AfterEdge,
        TextAfterEdge,
        Ideographic,
        Alphabetic
    }
}
