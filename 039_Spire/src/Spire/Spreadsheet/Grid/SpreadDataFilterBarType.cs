/*
 * Filter bar value kinds; the zero default is AlphaNumeric, not NotUsed.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum SpreadDataFilterBarType
    {
        AlphaNumeric,
        Numeric,
        Boolean,
        DateTime,
        NotUsed
    }
}
