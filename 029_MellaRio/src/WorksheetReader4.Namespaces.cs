using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

// Rest of WorksheetReader4 (the XML spreadsheet reader), written from its caller SetFormulaCell: the cached result a
// formula cell's Data element holds is given to the formula record just stored at the cell (row and column 1-based),
// by XlsWorksheet's SetFormula*Value as the xlsx reader's SetFormulaValue does; the types as ApplyCellValue reads them.
internal partial class WorksheetReader4
{
    void SetCellValue(XlsWorksheet sheet, int row, int column, string value, XmlSerializationCellType cellType)
    {
        if (value == null || value.Length == 0)
            return;
        switch (cellType)
        {
            case XmlSerializationCellType.Number:
                sheet.SetFormulaNumberValue(row, column, XmlConvert.ToDouble(value));
                break;
            case XmlSerializationCellType.DateTime:
                sheet.SetFormulaNumberValue(row, column, UtilityMethods.DateToDouble(XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified)));
                break;
            case XmlSerializationCellType.Boolean:
                sheet.SetFormulaBoolValue(row, column, XmlConvert.ToBoolean(value));
                break;
            case XmlSerializationCellType.Error:
                sheet.SetFormulaErrorValue(row, column, value);
                break;
            default:
                sheet.SetFormulaStringValue(row, column, value);
                break;
        }
    }
}
