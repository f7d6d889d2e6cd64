/*
 * Display formats numbered 0 to 14 by position, with the same names in the same order as
 * PivotFieldFormatType's explicit values, so casting between them keeps the format.
 */
namespace MellaRio
{
    public enum PivotFieldDataFormat
    {
        Difference,
        Index,
        Normal,
        Percent,
        PercentageOfDifference,
        PercentageOfColumn,
        PercentageOfRow,
        PercentageOfTotal,
        PercentageOfParent,
        PercentageOfParentColumn,
        PercentageOfParentRow,
        RankDecending,
        PercentageOfRunningTotal,
        RunTotal,
        RankAscending
    }
}
