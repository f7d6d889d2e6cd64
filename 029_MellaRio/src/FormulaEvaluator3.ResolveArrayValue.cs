/*
 * Turns parsed formula nodes and worksheet cells into the values that formula functions consume:
 * trimmed text or text arrays, numbers parsed from text, per-cell results that depend on the
 * calling function, and rectangular numeric grids. Every path that reads a cell calls Emit with
 * the target cell before WriteRecord produces the value. EvaluateCellValue picks its behaviour
 * from the parent node's name, using a static table that is built once on first use and then
 * shared. The three grid builders walk the same row tracks and differ only in how they handle
 * empty, error and non-numeric cells.
 */
using System;
using System.Collections.Generic;

partial class FormulaEvaluator3
{
	/// <summary>
	/// Evaluates the first child node. Null gives an empty string and an error passes through.
	/// Arrays are expected to be jagged (an array of row arrays) and are trimmed in place, so the
	/// caller gets back the same array object. Any other value is converted to text and has its
	/// whitespace collapsed.
	/// </summary>
	private object ResolveArrayValue(DocumentNode node, Cell target)
	{
		Array rows;
		int rowIndex;
		Array items;
		int itemIndex;
		object item;
		DocumentNode argument = (DocumentNode)node.Children()[0];
		object value = this.EvaluateToken(argument, target);
		if (value == null)
		{
			return "";
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		if (value is Array)
		{
			rows = (Array)value;
			for (rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				// A null row is skipped, but a row that is not itself an Array makes this cast
				// throw.
				items = (Array)rows.GetValue(rowIndex);
				if (items == null)
				{
					continue;
				}
				for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
				{
					item = items.GetValue(itemIndex);
					if (item != null)
					{
						items.SetValue(item.ToString().Trim(), itemIndex);
					}
				}
			}
			return rows;
		}
		// The text conversion can itself fail, so its result is checked for an error again before
		// the cast to string.
		value = FormulaHelper.ToTextValue(value);
		if (value is ErrorValue2)
		{
			return value;
		}
		return DoubleByteText.CollapseWhitespace((string)value);
	}
	/// <summary>
	/// Coerces the first argument to a number: null becomes 0.0, a boolean is an error, and any
	/// non-string value is returned unchanged. Strings are parsed with the current culture, and a
	/// string that still parses only to text is an error.
	/// </summary>
	private object EvaluateTextValue(DocumentNode node, Cell target)
	{
		DocumentNode argument = (DocumentNode)node.Children()[0];
		object value = this.EvaluateToken(argument, target);
		if (value == null)
		{
			return 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return ErrorValue2.Value;
		}
		if (typeCode != TypeCode.String)
		{
			return value;
		}
		// NUL characters are removed before the empty check, so a string made only of NULs also
		// yields the error.
		string text = value.ToString().Replace(char.MinValue.ToString(), "");
		if (text == null || text == "")
		{
			return ErrorValue2.Value;
		}
		value = SpreadsheetUtilities.ParseValueWithCulture(text, true);
		if (!(value is string))
		{
			return value;
		}
		return ErrorValue2.Value;
	}
	/// <summary>
	/// Reads the cell at (row, column) in a way that depends on the parent node's name. With no
	/// node or no parent, the raw cell value is returned even when the cell is empty. Names found
	/// in the table select one of fourteen cases. Any other name falls through to the default read
	/// at the end, which returns null for an empty cell.
	/// </summary>
	private object EvaluateCellValue(DocumentNode node, Worksheet2 sheet, Cell target, int row, int column)
	{
		Cell cell;
		object value;
		string text;
		double number;
		string name;
		int index;
		CellAnchor anchor;
		if (node == null || node.Parent() == null)
		{
			cell = sheet.Context().GetCell(row, column, false);
			this.Emit(target, cell);
			value = this.WriteRecord(cell);
			return value;
		}
		name = node.Parent().Name();
		if (name != null)
		{
			// Lazily built and stored in a static field, so every later call reuses the same
			// dictionary of single-character keys mapped to 0 through 13.
			if (LookupTables.LookupTable077 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
				dictionary.Add(char.MinValue.ToString(), 0);
				dictionary.Add('\u0001'.ToString(), 1);
				dictionary.Add('\u0002'.ToString(), 2);
				dictionary.Add('\u0003'.ToString(), 3);
				dictionary.Add('\u0004'.ToString(), 4);
				dictionary.Add('\u0005'.ToString(), 5);
				dictionary.Add('\u0006'.ToString(), 6);
				dictionary.Add('\a'.ToString(), 7);
				dictionary.Add('\b'.ToString(), 8);
				dictionary.Add('\t'.ToString(), 9);
				dictionary.Add('\n'.ToString(), 10);
				dictionary.Add('\v'.ToString(), 11);
				dictionary.Add('\f'.ToString(), 12);
				dictionary.Add('\r'.ToString(), 13);
				LookupTables.LookupTable077 = dictionary;
			}
			if (LookupTables.LookupTable077.TryGetValue(name, out index))
			{
				switch (index)
				{
				case 0:
					// When this node is the parent's second child, a one-cell anchor is returned
					// instead of the value, with the row in both X bounds and the column in both Y
					// bounds.
					if (node.Parent().Children()[1] == node)
					{
						anchor = default(CellAnchor);
						anchor.Range.FirstX = row;
						anchor.Range.LastX = row;
						anchor.Range.FirstY = column;
						anchor.Range.LastY = column;
						anchor.SheetIndex = sheet.RowCount();
						return anchor;
					}
					cell = sheet.Context().GetCell(row, column, false);
					this.Emit(target, cell);
					if (cell.ValueKind2() == FillMode3.Empty)
					{
						return null;
					}
					value = this.WriteRecord(cell);
					return value;
				case 1:
					// Converts the zero-based column to one-based, so column 0 gives 1.0.
					return (double)(column + 1);
				case 2:
				case 3:
					return 1.0;
				case 4:
					cell = sheet.Context().GetCell(row, column, false);
					this.Emit(target, cell);
					value = this.WriteRecord(cell);
					return value;
				case 5:
				case 6:
					cell = sheet.Context().GetCell(row, column, false);
					this.Emit(target, cell);
					value = this.WriteRecord(cell);
					if (value == null)
					{
						return 0.0;
					}
					if (node.Parent().Name() == "")
					{
						return 1.0;
					}
					// A non-null value scores 1.0 only when it is a double. Text, booleans and
					// dates all give 0.0.
					if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
					{
						return 0.0;
					}
					return 1.0;
				case 7:
				case 8:
					// Unlike the other cases, this uses the two-argument GetCell, whose null
					// result is handled just below.
					cell = sheet.Context().GetCell(row, column);
					if (cell == null)
					{
						return null;
					}
					this.Emit(target, cell);
					value = this.WriteRecord(cell);
					if (node.Parent().Name() == "" && node.Parent().Children()[0] != node)
					{
						return value;
					}
					if (value == null)
					{
						return false;
					}
					if (value is ErrorValue2)
					{
						return value;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						number = (double)value;
						// double.Epsilon is the smallest positive double, so only zero (either
						// sign) counts as false and any other number is true.
						if (Math.Abs(number) < double.Epsilon)
						{
							return false;
						}
						return true;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
					{
						return (bool)value;
					}
					text = value.ToString().ToUpper();
					if (text == null)
					{
						return null;
					}
					if (text == "")
					{
						return true;
					}
					if (text == "")
					{
						return false;
					}
					return null;
				case 9:
					// Converts the zero-based row to one-based, so row 4 gives 5.0.
					return (double)(row + 1);
				case 10:
					cell = sheet.Context().GetCell(row, column, false);
					this.Emit(target, cell);
					if (cell.ValueKind2() != FillMode3.Empty)
					{
						value = this.WriteRecord(cell);
						return value;
					}
					return null;
				case 11:
				case 12:
					// Builds a full one-cell anchor that also carries the book index and the sheet
					// object, which cases 0 and 13 set only partly or not at all.
					anchor = default(CellAnchor);
					anchor.Range.FirstX = row;
					anchor.Range.LastX = row;
					anchor.Range.FirstY = column;
					anchor.Range.LastY = column;
					anchor.BookIndex = this.Context.Sheets().rgu();
					anchor.SheetIndex = sheet.RowCount();
					anchor.Sheet = sheet;
					return anchor;
				case 13:
					if (node.Parent().Children()[1] == node)
					{
						anchor = default(CellAnchor);
						anchor.Range.FirstX = row;
						anchor.Range.LastX = row;
						anchor.Range.FirstY = column;
						anchor.Range.LastY = column;
						anchor.SheetIndex = sheet.RowCount();
						anchor.BookIndex = this.Context.Sheets().rgu();
						anchor.Sheet = sheet;
						return anchor;
					}
					cell = sheet.Context().GetCell(row, column, false);
					this.Emit(target, cell);
					if (cell.ValueKind2() == FillMode3.Empty)
					{
						return null;
					}
					value = this.WriteRecord(cell);
					return value;
				}
			}
		}
		cell = sheet.Context().GetCell(row, column, false);
		this.Emit(target, cell);
		if (cell.ValueKind2() == FillMode3.Empty)
		{
			return null;
		}
		value = this.WriteRecord(cell);
		return value;
	}
	/// <summary>
	/// Builds a grid sized (lastRow - firstRow + 1) by (lastColumn - firstColumn + 1). For rows
	/// 2..4 and columns 1..3, the cell at row 3, column 2 lands in [1][1]. A missing cell or null
	/// value becomes 0 when allowEmpty is set and otherwise aborts with an error. An error value or
	/// an unsupported type becomes 0 when skipInvalid is set and otherwise aborts.
	/// </summary>
	private object FillNumericRange(DocumentNode node, Worksheet2 sheet, Cell target, int firstRow, int lastRow, int firstColumn, int lastColumn, bool skipInvalid, bool allowEmpty)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int i = 0; i <= lastRow - firstRow; i++)
		{
			array[i] = new double[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			Track track = sheet.Context().aecs().EnsureBlock(row);
			// A row with no track is skipped and keeps its zero-initialised entries, even when
			// allowEmpty is false.
			if (track == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell cell = track.FindEventAtOrAfter(column);
				if (cell == null)
				{
					if (!allowEmpty)
					{
						return ErrorValue2.Value;
					}
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				object value = this.WriteRecord(cell);
				if (value == null)
				{
					if (!allowEmpty)
					{
						return ErrorValue2.Value;
					}
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				if (value is ErrorValue2)
				{
					if (!skipInvalid)
					{
						return value;
					}
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				TypeCode typeCode = Type.GetTypeCode(value.GetType());
				if (typeCode == TypeCode.Double)
				{
					array[row - firstRow][column - firstColumn] = (double)value;
				}
				else if (typeCode == TypeCode.DateTime)
				{
					// Dates are stored as serial numbers, using the workbook's 1904 date-system
					// flag.
					array[row - firstRow][column - firstColumn] = FormatDetector.ToSerialDate((DateTime)value, this.Context.Document().IsDate1904());
				}
				else
				{
					if (!skipInvalid)
					{
						return ErrorValue2.Value;
					}
					array[row - firstRow][column - firstColumn] = 0.0;
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Lenient variant: missing and null cells become 0, but the first error value found is
	/// returned as the whole result. Values that are neither double nor DateTime are not written,
	/// so they stay at the array's default of 0.
	/// </summary>
	private object FillValueArray(DocumentNode node, Worksheet2 sheet, Cell target, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int i = 0; i <= lastRow - firstRow; i++)
		{
			array[i] = new double[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			Track track = sheet.Context().aecs().EnsureBlock(row);
			if (track == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell cell = track.FindEventAtOrAfter(column);
				if (cell == null)
				{
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				object value = this.WriteRecord(cell);
				if (value == null)
				{
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				if (value is ErrorValue2)
				{
					return value;
				}
				TypeCode typeCode = Type.GetTypeCode(value.GetType());
				if (typeCode == TypeCode.Double)
				{
					array[row - firstRow][column - firstColumn] = (double)value;
				}
				else if (typeCode == TypeCode.DateTime)
				{
					array[row - firstRow][column - firstColumn] = FormatDetector.ToSerialDate((DateTime)value, this.Context.Document().IsDate1904());
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Most lenient variant: only values that are exactly double are kept. Dates, text, booleans
	/// and errors all become 0, and missing cells are skipped, leaving their default 0.
	/// </summary>
	private object FillNumericRange(DocumentNode node, Worksheet2 sheet, Cell target, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int i = 0; i <= lastRow - firstRow; i++)
		{
			array[i] = new double[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			Track track = sheet.Context().aecs().EnsureBlock(row);
			if (track == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell cell = track.FindEventAtOrAfter(column);
				if (cell == null)
				{
					continue;
				}
				object value = this.WriteRecord(cell);
				if (value is double)
				{
					array[row - firstRow][column - firstColumn] = (double)value;
				}
				else
				{
					array[row - firstRow][column - firstColumn] = 0.0;
				}
			}
		}
		return array;
	}
}
