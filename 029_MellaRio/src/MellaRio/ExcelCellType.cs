/*
 * Cell selection kinds numbered 0 to 9, with AllFormatConditions first and Visible last.
 */
namespace MellaRio
{
    public enum ExcelCellType
    {
        AllFormatConditions,
        AllValidation,
        Blanks,
        Comments,
        Constants,
        Formulas,
        LastCell,
        SameFormatConditions,
        SameValidation,
        Visible
    }
}
