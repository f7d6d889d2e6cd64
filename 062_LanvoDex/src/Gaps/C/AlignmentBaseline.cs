// CSS keyword set AlignmentBaseline, with the members its callers name (order as in AlignmentBaselineConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AlignmentBaseline
    {
        Baseline,
        UseScript,
        BeforeEdge,
        TextBeforeEdge,
        AfterEdge,
        TextAfterEdge,
        Central,
        Middle,
        Ideographic,
        Alphabetic,
        Hanging,
        Mathematical
    }
}
