/*
 * Whether sorting follows a single or a double click; SingleClick is zero.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum SortClickAction
    {
        SingleClick,
        DoubleClick
    }
}
