/*
 * Axes along which auto scrolling may happen; None is the zero default.
 */
namespace Spire.Spreadsheet.Scroll
{
    public enum AutoScrollOrientation
    {
        None,
        Horizontal,
        Vertical,
        Both
    }
}
