/*
 * Regular gets 0 implicitly, and the other kinds are explicit, which leaves 2, 4 and 8 unused.
 */
namespace MellaRio
{
    public enum ExcelComboType
    {
        Regular,
        PivotTablePageField = 1,
        AutoFilter = 3,
        AutoComplete = 5,
        DataValidation = 6,
        PivotTableRowOrColumn = 7,
        TableTotalRow = 9
    }
}
