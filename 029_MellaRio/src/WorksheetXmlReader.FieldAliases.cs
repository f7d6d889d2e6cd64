// Rest of WorksheetXmlReader: the names under which its part readers (WorksheetXmlReader.ReadFileVersion .. .29) use the fields of
// WorksheetXmlReader.cs (the workbook, its formula parser, the theme colours, the indexed colour slot, the sheet read).
internal partial class WorksheetXmlReader
{
	private MellaRio.Core.Spreadsheet.XlsWorkbook aprt { get { return workbook; } set { workbook = value; } }

	private MellaRio.Core.Spreadsheet.FormulaUtil apru { get { return formulaUtility; } set { formulaUtility = value; } }

	private System.Collections.Generic.List<System.Drawing.Color> aprw { get { return colors; } set { colors = value; } }

	private int? apry { get { return cachedIndex; } set { cachedIndex = value; } }

	private MellaRio.Core.Spreadsheet.XlsWorksheet apsc { get { return activeWorksheet; } set { activeWorksheet = value; } }
}
