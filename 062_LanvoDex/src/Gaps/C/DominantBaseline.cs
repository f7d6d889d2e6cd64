// CSS keyword set DominantBaseline, with the members its callers name (order as in DominantBaselineProcessor.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum DominantBaseline
    {
        Alphabetic,
        Auto,
        Central,
        Hanging,
        Ideographic,
        Mathematical,
        Middle,
        NoChange,
        ResetSize,
        TextAfterEdge,
        TextBeforeEdge,
        UseScript
    }
}
