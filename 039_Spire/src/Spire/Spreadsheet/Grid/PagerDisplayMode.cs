/*
 * Six pager layouts combining first/last, previous/next and numeric buttons; FirstLastNumeric is
 * zero.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum PagerDisplayMode
    {
        FirstLastNumeric,
        FirstLastPreviousNext,
        FirstLastPreviousNextNumeric,
        Numeric,
        PreviousNext,
        PreviousNextNumeric,
    }
}
