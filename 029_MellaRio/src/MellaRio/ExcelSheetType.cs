/*
 * Sheet kinds with explicit codes 0 and 2 to 5, each tagged with a DescriptionAttribute string
 * that reflection can read; code 1 has no member.
 */
using System.ComponentModel;

namespace MellaRio
{
    public enum ExcelSheetType
    {
        [Description("ChartSheet")]
        ChartSheet = 2,
        [Description("DialogSheet")]
        DialogSheet = 3,
        [Description("Excel 4.0 International Marcos")]
        Excel4IntlMacroSheet = 4,
        [Description("Excel 4.0 Macros")]
        Excel4MacroSheet = 5,
        [Description("NormalWorksheet")]
        NormalWorksheet = 0
    }
}
