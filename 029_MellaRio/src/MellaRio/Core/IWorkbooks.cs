// Interface held by no folder: the workbooks of the application, written from its callers (the clipboard
// readers and WorkbookContainer create or open a workbook through it). AppHost implements it.
using System.IO;

namespace MellaRio.Core
{
    internal interface IWorkbooks
    {
        int Count { get; }
        IWorkbook Create(int sheetCount);
        IWorkbook Open(Stream stream, ExcelParseOptions options);
    }
}
