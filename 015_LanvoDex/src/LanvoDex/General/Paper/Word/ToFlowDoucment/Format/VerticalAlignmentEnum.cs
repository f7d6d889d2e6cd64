/*
 * Lists the vertical alignment choices: top, middle, bottom and baseline.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Format
{
    internal enum VerticalAlignmentEnum
    {
        Top,
        Middle,
        Bottom,
        Baseline
    }
}
