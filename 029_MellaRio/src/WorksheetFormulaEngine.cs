/// <summary>
/// Adapts a MellaRio workbook to the calculation layer. Create wraps every worksheet in a
/// WorksheetFormulaEngine labelled with the sheet's name. It also copies each named range into a
/// dictionary keyed by scope, a separator and name, with one substring removed from each value.
/// WorksheetFormulaEngine gives cell text to the calculator, preferring formula text over the
/// stored value, and writes results back only into cells that already hold formulas. Sheet size
/// comes from the end cell of the worksheet's allocated range. A duplicate scope-and-name key makes
/// Create throw from Dictionary.Add.
/// </summary>
class WorkbookSnapshot : CalcWorkbook
{

	public MellaRio.Core.IWorkbook Workbook;

	public WorkbookSnapshot(WorksheetFormulaEngine[] sheets, System.Collections.Generic.Dictionary<string, string> names):base((FormulaSheet[])sheets, names)
	{
	}

	public static WorkbookSnapshot Create(MellaRio.Core.IWorkbook iWorkbook)
	{
		int key = 2;
		WorksheetFormulaEngine[] array = new WorksheetFormulaEngine[iWorkbook.Worksheets.Count];
		for (int index = 0; index < iWorkbook.Worksheets.Count; index++)
		{
			array[index] = new WorksheetFormulaEngine(iWorkbook.Worksheets[index]);
			array[index].SetLabel(iWorkbook.Worksheets[index].Name);
		}
		System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
		foreach (MellaRio.Core.INamedRange iNamedRange in iWorkbook.Names)
		{
			dictionary.Add(iNamedRange.Scope + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\\frackbahs\\", key) + iNamedRange.Name, iNamedRange.Value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ""));
		}
		return new WorkbookSnapshot(array, dictionary);
	}
}

class WorksheetFormulaEngine : FormulaSheet, MellaRio.Calculation.IFormulaEngine
{
	private MellaRio.Core.IWorksheet worksheet;

	public WorksheetFormulaEngine()
	{
		worksheet = null;
	}

	public WorksheetFormulaEngine(MellaRio.Core.IWorksheet sheet)
	{
		worksheet = sheet;
	}

	public override void NotifyValueChanged(int row, int column, string value)
	{
		if (GetIsEnabled())
		{
			return;
		}
		MellaRio.Calculation.ValueChangedEventArgs valueChangedEventArgs = new MellaRio.Calculation.ValueChangedEventArgs(row, column, value);
		base.RaiseExplicitValueChanged(valueChangedEventArgs);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int RowCount2()
	{
		return worksheet.AllocatedRange.EndCell.Row;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ColumnCount2()
	{
		return worksheet.AllocatedRange.EndCell.Column;
	}

	/// <summary>
	/// Returns null only when both the formula and the value are null; otherwise it returns the
	/// text form with one substring removed, so numbers come back as strings.
	/// </summary>
	public override object GetCellValue(int row, int column)
	{
		int key = 16;
		object obj = worksheet[row, column].Formula;
		if (obj == null)
		{
			obj = worksheet[row, column].Value;
		}
		if (obj == null)
		{
			return obj;
		}
		return obj.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("@", key), "");
	}

	/// <summary>
	/// The parse order decides the stored type: "1" becomes a number before bool parsing is tried,
	/// "true" becomes a bool, a parseable date becomes a DateTime and anything else a string. Null
	/// sets the formula's string result to empty.
	/// </summary>
	public override void SetCellValue(object value, int row, int column)
	{
		bool boolResult;
		System.DateTime dateResult;
		double numberResult;
		if (!worksheet[row, column].HasFormula)
		{
			return;
		}
		if (value == null)
		{
			worksheet[row, column].FormulaStringValue = "";
			return;
		}
		if (double.TryParse(value.ToString(), out numberResult))
		{
			worksheet[row, column].FormulaNumberValue = double.Parse(value.ToString());
			return;
		}
		if (bool.TryParse(value.ToString(), out boolResult))
		{
			worksheet[row, column].FormulaBoolValue = boolResult;
			return;
		}
		if (System.DateTime.TryParse(value.ToString(), out dateResult))
		{
			worksheet[row, column].FormulaDateTime = dateResult;
			return;
		}
		worksheet[row, column].FormulaStringValue = value.ToString();
	}
}

class EmptyPlaceholder
{
	public EmptyPlaceholder()
	{
	}
}

class ExternWorkbookLink : MellaRio.Core.Spreadsheet.XlsExternWorkbook
{
	internal ExternWorkbookLink(ExcelObjectFactory factory, object parent):base(factory, parent)
	{
	}
}
