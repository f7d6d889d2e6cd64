/*
 * Comparison operators with explicit values 0 to 5; Equals is 0 and so the default.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum SpreadDataConditionType
    {
        Equals = 0,
        NotEquals = 1,
        LessThan = 2,
        LessThanOrEqual = 3,
        GreaterThan = 4,
        GreaterThanOrEqual = 5,
    }
}
