// Interface held by no folder: a writer of a whole workbook in one file format (WorkbookExcel97Serializator
// for .xls; the xlsx holder for 2007 and later), as XlsWorkbook.SaveAs gets it from GetSerializator and calls it.
using System.IO;

namespace MellaRio.Core.Spreadsheet
{
    internal interface IWorkbookSerializator
    {
        void Serialize(string fullName, XlsWorkbook book, ExcelSaveType saveType);

        void Serialize(Stream stream, XlsWorkbook book, ExcelSaveType saveType);
    }
}
