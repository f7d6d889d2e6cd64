/*
 * Keeps a formula for a cell range on one sheet and turns it into a flat list of cell values. The
 * Formula property turns text into FormulaBytes and back through the workbook's helpers. GetCells
 * first calls Recalculate, which passes this object and FormulaBytes to Encoder3.acth; it then
 * reads SheetName and the bounds to pick the cells.
 */
using MellaRio.Core.Converter.Spreadsheet;

internal class CellRangeFormula
{
	internal byte[] FormulaBytes;

	internal string Label;

	internal string SheetName;

	internal int FirstRow;

	internal int FirstColumn;

	internal int LastRow;

	internal int LastColumn;

	internal bool IsDirty;

	internal bool IsLoaded;

	internal bool IsReady;

	internal bool IsEmpty;

	internal WorkbookContext Workbook;

	internal CellRangeFormula(WorkbookContext workbook)
	{
		Workbook = workbook;
	}

	internal string Formula
	{
		get
		{
			return Workbook.ardr().feb().lhu(-1, -1, FormulaBytes, 0, 0, false);
		}
		set
		{
			string text = value;
			// Only one leading "$" is removed; the rest of the text is left as it is.
			if (text.StartsWith("$"))
			{
				text = text.Substring(1);
			}
			// Text that has a ':' but no '!' is taken as a range with no sheet, so arec() from the
			// workbook is put in front of it, between two copies of the same table string.
			if (text.IndexOf(':') != -1 && text.IndexOf('!') == -1)
			{
				text = ExcelStyle.CellsColor.Html[2692] + Workbook.arec() + ExcelStyle.CellsColor.Html[2692] + text;
			}
			FormulaBytes = Workbook.ardr().ffy().aoxm(ExcelStyle.CellsColor.Html[2692] + text, 0, 0, default(ParseFlags), default(ValueKind2), false, true);
		}
	}

	internal FormatToken[] GetCells()
	{
		Recalculate();
		Worksheet2 sheet = Workbook.ardr().fep(SheetName).ardu();
		FormatToken[] array;
		// When the rows differ, only FirstColumn is read, down the rows. For example, rows 2 to 5
		// give four tokens, and any other columns are ignored. Otherwise row FirstRow is read
		// across the columns.
		if (FirstRow != LastRow)
		{
			array = new FormatToken[LastRow - FirstRow + 1];
			for (int i = 0; i < array.Length; i++)
			{
				EvaluationContext2 cell = sheet.xkk(FirstRow + i, FirstColumn);
				FormatToken token = new FormatToken();
				array[i] = token;
				if (cell != null)
				{
					token.Kind = cell.lly();
					token.Value = cell.lnp();
				}
				else
				{
					// A missing cell becomes a Blank token, and its Value is never set.
					token.Kind = CellKind6.Blank;
				}
			}
			return array;
		}
		array = new FormatToken[LastColumn - FirstColumn + 1];
		for (int j = 0; j < array.Length; j++)
		{
			EvaluationContext2 cell2 = sheet.xkk(FirstRow, FirstColumn + j);
			FormatToken token2 = new FormatToken();
			array[j] = token2;
			if (cell2 != null)
			{
				token2.Kind = cell2.lly();
				token2.Value = cell2.lnp();
			}
			else
			{
				token2.Kind = CellKind6.Blank;
			}
		}
		return array;
	}

	internal void Recalculate()
	{
		Encoder3.acth(Workbook.ardr(), this, FormulaBytes, -1);
	}
}
