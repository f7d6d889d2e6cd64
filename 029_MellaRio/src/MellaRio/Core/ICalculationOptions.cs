// Interface held by no folder: the workbook's calculation options (XlsWorkbook.CalculationOptions), with what its
// callers use: the calculation mode the xlsx reader sets and the xlsx/xls writers read.
namespace MellaRio.Core
{
    internal interface ICalculationOptions
    {
        ExcelCalculationMode CalculationMode { get; set; }
    }
}
