/*
 * Turns a workbook into a snapshot for calculation. Capture wraps each worksheet in a
 * WorksheetProxy named after it and builds a name table keyed by scope and name joined with "◁",
 * stripping that character from each named range's value. WorksheetProxy answers cell reads with a
 * cell's formula, or else its value, minus "◁". It writes computed results back only into formula
 * cells, typed by the first kind the result parses as. ExternalWorkbook only forwards its
 * arguments to its base.
 */
using System;
using System.Collections.Generic;
using MellaRio.Calculation;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class WorkbookSnapshot : CalcWorkbook
{
	public IWorkbook Workbook;

	public WorkbookSnapshot(WorksheetProxy[] sheets, Dictionary<string, string> names)
		: base(sheets, names)
	{
	}

	public static WorkbookSnapshot Capture(IWorkbook book)
	{
		Dictionary<string, string> dictionary = null;
		IWorkbook workbook;
		WorksheetProxy[] array;
		int num;
		WorkbookSnapshot result;

		workbook = book;
		array = new WorksheetProxy[workbook.Worksheets.Count];
		num = 0;
		while (num < workbook.Worksheets.Count)
		{
			array[num] = new WorksheetProxy(workbook.Worksheets[num]);
			array[num].SetName(workbook.Worksheets[num].Name);
			num++;
		}

		dictionary = new Dictionary<string, string>();
		foreach (INamedRange namedRange in workbook.Names)
		{
			// Dictionary.Add throws ArgumentException when two named ranges share both scope and
			// name; stripping "◁" from values leaves it appearing only as the key separator.
			dictionary.Add(namedRange.Scope + "◁" + namedRange.Name, namedRange.Value.Replace("◁", ""));
		}

		result = new WorkbookSnapshot(array, dictionary);
		return result;
	}
}


internal class WorksheetProxy : Sheet, IFormulaEngine
{
	private IWorksheet worksheet;

	public WorksheetProxy()
	{
		worksheet = null;
	}

	public WorksheetProxy(IWorksheet sheet)
	{
		worksheet = sheet;
	}

	/// <summary>
	/// While suspended the notification is dropped, not deferred.
	/// </summary>
	public override void RaiseValueChanged(int row, int column, string value)
	{
		if (IsSuspended())
		{
			return;
		}
		ValueChangedEventArgs e = new ValueChangedEventArgs(row, column, value);
		base.OnValueChanged(e);
	}

	public override int LastUsedRow()
	{
		return worksheet.AllocatedRange.EndCell.Row;
	}

	public override int LastUsedColumn()
	{
		return worksheet.AllocatedRange.EndCell.Column;
	}

	public override object GetCellValue(int row, int column)
	{
		// Formula is checked first so a formula cell yields its expression text rather than its
		// Value.
		object obj = worksheet[row, column].Formula;
		if (obj == null)
		{
			obj = worksheet[row, column].Value;
		}
		if (obj != null)
		{
			return obj.ToString().Replace("◁", "");
		}
		return obj;
	}

	public override void SetFormulaResult(object value, int row, int column)
	{
		double num = 0.0;
		bool flag = false;
		DateTime dateTime = DateTime.Now;
		// Non-formula cells are left untouched. Parse order decides the type: "1" becomes a number
		// before the date check is reached, "True" becomes a bool, and a null result stores an
		// empty string.
		if (worksheet[row, column].HasFormula)
		{
			if (value == null)
			{
				worksheet[row, column].FormulaStringValue = "";
			}
			else if (double.TryParse(value.ToString(), out num))
			{
				worksheet[row, column].FormulaNumberValue = double.Parse(value.ToString());
			}
			else if (bool.TryParse(value.ToString(), out flag))
			{
				worksheet[row, column].FormulaBoolValue = flag;
			}
			else if (DateTime.TryParse(value.ToString(), out dateTime))
			{
				worksheet[row, column].FormulaDateTime = dateTime;
			}
			else
			{
				worksheet[row, column].FormulaStringValue = value.ToString();
			}
		}
	}
}



internal class ExternalWorkbook : XlsExternWorkbook
{
	internal ExternalWorkbook(SpreadsheetFactory factory, object parent)
		: base(factory, parent)
	{
	}
}
