// Written from its callers: the messages XlsWorkbook.DisposeAll throws when a compound file holds no
// Workbook stream (an encrypted package, or no Excel file) or the version is not one it reads. No resource file of
// the library is held, so each message stands in as its own resource name.
namespace MellaRio.Core.Spreadsheet
{
    internal static class Resources
    {
        internal static string ExcelAndPasswordNotMatch
        {
            get { return "ExcelAndPasswordNotMatch"; }
        }

        internal static string RequiredExcelForamt
        {
            get { return "RequiredExcelForamt"; }
        }

        internal static string ExcelVersionNotSupport
        {
            get { return "ExcelVersionNotSupport"; }
        }
    }
}
