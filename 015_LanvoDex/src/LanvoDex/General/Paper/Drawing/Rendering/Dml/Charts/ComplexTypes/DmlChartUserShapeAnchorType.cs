/*
 * Absolute is value 0, so an unset anchor type reads as Absolute.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes
{
    internal enum DmlChartUserShapeAnchorType
    {
        Absolute,
        Relative
    }
}
