/*
 * Creates three single-sheet workbooks, each writing one value into cell A2 of the first
 * worksheet, and saves each as an Excel 2013 .xlsx file. The first sets the value from a string;
 * the other two set a number plus a display format.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace ConsoleApp1
{
    class Program
    {
        static void Main(string[] args)
        {
             MellaRio.Workbook workbook1 = new Workbook();
            MellaRio.Worksheet worksheet1 = workbook1.Worksheets[0];
            ((XlsRange)worksheet1.Range["A2"]).Value = "1234.56";
            // The relative file name resolves against the process's current working directory.
            workbook1.SaveToFile("test1.xlsx", ExcelVersion.Version2013);

            // Under the format "0.00", 1234.567 displays as 1234.57, while the stored number keeps
            // its full precision.
            MellaRio.Workbook wb2 = new Workbook();
            MellaRio.Worksheet ws2 = wb2.Worksheets[0];
            ((XlsRange)ws2.Range["A2"]).NumberValue = 1234.567;
            ((XlsRange)ws2.Range["A2"]).NumberFormat = "0.00";
            wb2.SaveToFile("test2.xlsx", ExcelVersion.Version2013);

            // The format "0" shows 11 with no decimal places.
            MellaRio.Workbook wb3 = new Workbook();
            MellaRio.Worksheet ws3 = wb3.Worksheets[0];
            ((XlsRange)ws3.Range["A2"]).NumberValue = 11D;
            ((XlsRange)ws3.Range["A2"]).NumberFormat = "0";
            wb3.SaveToFile("test3.xlsx", ExcelVersion.Version2013);

        }
    }
}
