/*
 * Vertical placement with two members, Top and Bottom; Top is zero.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum Position
    {
        Top,
        Bottom,
    }
}
