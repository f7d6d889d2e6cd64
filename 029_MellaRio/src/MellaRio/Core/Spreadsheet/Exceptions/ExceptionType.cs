/*
 * Sorts the library's exceptions into twenty-two categories, from chart, formula and
 * data-validation problems to password, licence, I/O and unsupported-feature failures, numbered
 * from zero in declared order.
 */
namespace MellaRio.Core.Spreadsheet.Exceptions
{
    /// <summary>
    /// Type of exception.
    /// </summary>
    internal enum ExceptionType
    {
        Chart,
        DataType,
        DataValidation,
        ConditionalFormatting,
        FileFormat,
        Formula,
        InvalidData,
        InvalidOperator,
        IncorrectPassword,
        License,
        Limitation,
        PageSetup,
        PivotTable,
        Shape,
        Sparkline,
        SheetName,
        SheetType,
        Interrupted,
        IO,
        UnsupportedFeature,
        UnsupportedStream,
        UndisclosedInformation,
    }
}
