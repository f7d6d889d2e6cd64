// Written from its callers. XmlSaveType: XlsWorkbook.BuildShapeIndex WriteXml/WriteXmlFile/WriteXmlStream,
// XmlWriterRegistry (the writer registered per format) and WriterRegistry name it; XmlOpenType: the XlsWorkbook
// constructor over an XmlReader (XlsWorkbook.InitializeCollections) tests it. Each names one format only, MSExcel (the Excel 2003 XML
// spreadsheet); no file stores the value, so it is a fresh one.
// INamedRange2: the sheets' position in the workbook's sheet list as XlsWorkbook.ConvertRecord AddSheetReference reads it from
// a worksheet or chart (XlsWorksheetBase and XlsChart, XlsChartSerie name it in their class lines).
namespace MellaRio
{
    public enum XmlSaveType
    {
        MSExcel = 0
    }

    public enum XmlOpenType
    {
        MSExcel = 0
    }
}

namespace MellaRio.Core.Spreadsheet
{
    internal interface INamedRange2
    {
        int RealIndex { get; }
    }
}
