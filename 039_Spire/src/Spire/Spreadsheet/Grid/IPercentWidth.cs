/*
 * Pairs a width given as a percentage with an absolute width.
 */
namespace Spire.Spreadsheet.Grid
{
    interface IPercentWidth
    {
        double PercentWidth { get; set; }
        double Width { get; set; }
    }
}
