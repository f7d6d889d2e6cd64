/*
 * Internal choice of input format for opening, numbered explicitly from CSV at 0 to Automatic at
 * 5.
 */
namespace MellaRio
{
    internal enum ExcelOpenType
    {
        CSV = 0,
        SpreadsheetML = 1,
        BIFF = 2,
        SpreadsheetML2007 = 3,
        SpreadsheetML2010 = 4,
        Automatic = 5
    }
}
