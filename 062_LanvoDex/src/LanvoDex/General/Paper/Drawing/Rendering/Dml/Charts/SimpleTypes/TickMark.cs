// TickMark: the tick mark of a chart axis (c:majorTickMark/c:minorTickMark). Held by no folder (015 .../Dml/Charts/SimpleTypes holds its siblings up to ScatterStyle); written
// from its callers (the chart axes read it back from their attribute table by unboxing), in the namespace they
// name; members in alphabetical order as the sibling simple types are.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
    internal enum TickMark
    {
        Cross,
        Inside,
        None,
        Outside
    }
}
