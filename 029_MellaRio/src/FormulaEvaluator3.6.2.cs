/*
 * Evaluates single-argument text and conversion functions, resolves a cell reference according to
 * the function that encloses it, and gathers rectangular blocks of cells into jagged double
 * arrays. The text helpers evaluate their first child node through Evaluate, turn a null result
 * into an empty string or zero, and return any ErrorValue2 unchanged. ResolveCell looks up the
 * parent node's name in the lazily built cellFunctionKeys table to pick a case. Most cases call
 * Relay with the calling cell and the target before reading the target's value. The three Fill
 * methods share one layout: each cell sits at its row minus firstRow and its column minus
 * firstColumn.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Filled on the first named-parent lookup in ResolveCell and maps function names to the case
	/// indexes 0 to 13 of its switch; being static, it is built once and shared by every evaluator.
	/// </summary>
	private static Dictionary<string, int> cellFunctionKeys;

	/// <summary>
	/// Converts the first argument's text to lower or upper case depending on toUpper, so errors
	/// propagate instead of being turned into text.
	/// </summary>
	private object FormatValue(FormulaNode2 node, Cell3 cell, bool toUpper)
	{
		FormulaNode2 argument = (FormulaNode2)node.Children()[0];
		object obj = Evaluate(argument, cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		if (!toUpper)
		{
			return obj.ToString().ToLower();
		}
		return obj.ToString().ToUpper();
	}

	/// <summary>
	/// For an array result, every non-null element of each row is replaced in place by its trimmed
	/// text and the same array object is returned; rows stored as null are skipped. Each element of
	/// the outer array must itself be an Array, or the cast throws.
	/// </summary>
	private object CollectArrayValues(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 argument = (FormulaNode2)node.Children()[0];
		object obj = Evaluate(argument, cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		if (obj is Array)
		{
			Array array = (Array)obj;
			for (int i = 0; i < array.Length; i++)
			{
				Array row = (Array)array.GetValue(i);
				if (row == null)
				{
					continue;
				}
				for (int j = 0; j < row.Length; j++)
				{
					object value = row.GetValue(j);
					if (value != null)
					{
						row.SetValue(value.ToString().Trim(), j);
					}
				}
			}
			return array;
		}
		// A scalar is first converted to text, which may itself yield an error value, before
		// TrimSpaces runs on it.
		obj = CellValueHelpers.ToStringValue(obj);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		return TextFunctions.TrimSpaces((string)obj);
	}

	/// <summary>
	/// Null gives 0.0, a Boolean gives an error, and any other non-string value is returned
	/// unchanged; only strings go through number parsing.
	/// </summary>
	private object NormalizeValue(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 argument = (FormulaNode2)node.Children()[0];
		object obj = Evaluate(argument, cell);
		if (obj == null)
		{
			return 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return ErrorValue2.Value;
		}
		if (typeCode != TypeCode.String)
		{
			return obj;
		}
		// Removes every occurrence of one substring before parsing; if nothing remains the result
		// is an error rather than zero.
		string text = obj.ToString().Replace(RecordTableEnumerator.b("", 11), null);
		if (string.IsNullOrEmpty(text))
		{
			return ErrorValue2.Value;
		}
		obj = TextHelper.ParseNumber(text, true);
		// A string result from ParseNumber is treated as a failed parse.
		if (obj is string)
		{
			return ErrorValue2.Value;
		}
		return obj;
	}

	/// <summary>
	/// Without a parent node, the target cell's value is returned directly. Otherwise the parent's
	/// name picks the behavior: some cases return a CellRange5 instead of a value, cases 1 and 9
	/// return a one-based column or row number, and cases 5 to 8 return values derived from the
	/// target's content. Names missing from the table, or a null name, fall through to the plain
	/// read at the end.
	/// </summary>
	private object ResolveCell(FormulaNode2 node, SheetContext context, Cell3 cell, int row, int column)
	{
		if (node == null || node.Parent() == null)
		{
			Cell3 current = context.Cells().GetCell(row, column, false);
			Relay(cell, current);
			return ResolveCell(current);
		}
		string name = node.Parent().Name();
		int index;
		if (name != null)
		{
			if (cellFunctionKeys == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
				dictionary.Add(RecordTableEnumerator.b("", 6), 0);
				dictionary.Add(RecordTableEnumerator.b("", 6), 1);
				dictionary.Add(RecordTableEnumerator.b("", 6), 2);
				dictionary.Add(RecordTableEnumerator.b("", 6), 3);
				dictionary.Add(RecordTableEnumerator.b("", 6), 4);
				dictionary.Add(RecordTableEnumerator.b("", 6), 5);
				dictionary.Add(RecordTableEnumerator.b("", 6), 6);
				dictionary.Add(RecordTableEnumerator.b("", 6), 7);
				dictionary.Add(RecordTableEnumerator.b("", 6), 8);
				dictionary.Add(RecordTableEnumerator.b("", 6), 9);
				dictionary.Add(RecordTableEnumerator.b("", 6), 10);
				dictionary.Add(RecordTableEnumerator.b("", 6), 11);
				dictionary.Add(RecordTableEnumerator.b("", 6), 12);
				dictionary.Add(RecordTableEnumerator.b("", 6), 13);
				cellFunctionKeys = dictionary;
			}
			if (cellFunctionKeys.TryGetValue(name, out index))
			{
				switch (index)
				{
				case 0:
				{
					// A range is returned only when this node is the parent's second child; in any
					// other position the cell is read, and a blank cell gives null.
					if (node.Parent().Children()[1] == (object)node)
					{
						CellRange5 range = default(CellRange5);
						range.Bounds.StartRow = range.Bounds.StartColumn = row;
						range.Bounds.EndRow = range.Bounds.EndColumn = column;
						range.Sheet = context.Worksheet();
						return range;
					}
					Cell3 current = context.Cells().GetCell(row, column, false);
					Relay(cell, current);
					if (current.ValueKind() == CellKind6.Blank)
					{
						return null;
					}
					return ResolveCell(current);
				}
				case 1:
					// Column is zero-based here, so column 0 gives 1.0.
					return (double)(column + 1);
				case 2:
				case 3:
					return 1.0;
				case 4:
				{
					Cell3 current = context.Cells().GetCell(row, column, false);
					Relay(cell, current);
					return ResolveCell(current);
				}
				case 5:
				case 6:
				{
					Cell3 current = context.Cells().GetCell(row, column, false);
					Relay(cell, current);
					// A null value gives 0.0; otherwise one parent name always gives 1.0, and the
					// other gives 1.0 only for a Double. For example, a text value gives 0.0
					// unless the parent has that name.
					object obj = ResolveCell(current);
					if (obj == null)
					{
						return 0.0;
					}
					if (node.Parent().Name() == RecordTableEnumerator.b("", 6))
					{
						return 1.0;
					}
					if (Type.GetTypeCode(obj.GetType()) != TypeCode.Double)
					{
						return 0.0;
					}
					return 1.0;
				}
				case 7:
				case 8:
				{
					// The null check means a missing cell gives null without Relay being called.
					Cell3 current = context.Cells().GetCell(row, column);
					if (current == null)
					{
						return null;
					}
					Relay(cell, current);
					object obj = ResolveCell(current);
					// Under one parent name, any argument other than the first gets the raw value;
					// everything else is mapped to a Boolean below.
					if (node.Parent().Name() == RecordTableEnumerator.b("", 6) && node.Parent().Children()[0] != (object)node)
					{
						return obj;
					}
					if (obj == null)
					{
						return false;
					}
					if (obj is ErrorValue2)
					{
						return obj;
					}
					TypeCode typeCode = Type.GetTypeCode(obj.GetType());
					if (typeCode == TypeCode.Double)
					{
						double number = (double)obj;
						// double.Epsilon is the smallest positive double, so only 0 and -0 count
						// as false.
						if (Math.Abs(number) < double.Epsilon)
						{
							return false;
						}
						return true;
					}
					if (typeCode == TypeCode.Boolean)
					{
						return (bool)obj;
					}
					// Text is compared in upper case against two fixed words, and text matching
					// neither gives null.
					string text = obj.ToString().ToUpper();
					if (text == RecordTableEnumerator.b("", 6))
					{
						return true;
					}
					if (text == RecordTableEnumerator.b("", 6))
					{
						return false;
					}
					return null;
				}
				case 9:
					return (double)(row + 1);
				case 10:
				{
					Cell3 current = context.Cells().GetCell(row, column, false);
					Relay(cell, current);
					if (current.ValueKind() == CellKind6.Blank)
					{
						return null;
					}
					return ResolveCell(current);
				}
				case 11:
				case 12:
				{
					// This range also carries the workbook root and the sheet context, unlike the
					// range built in case 0.
					CellRange5 range = default(CellRange5);
					range.Bounds.StartRow = row;
					range.Bounds.StartColumn = row;
					range.Bounds.EndRow = column;
					range.Bounds.EndColumn = column;
					range.Book = Context2.Document().Root();
					range.Sheet = context.Worksheet();
					range.Context = context;
					return range;
				}
				case 13:
				{
					if (node.Parent().Children()[1] == (object)node)
					{
						CellRange5 range = default(CellRange5);
						range.Bounds.StartRow = row;
						range.Bounds.StartColumn = row;
						range.Bounds.EndRow = column;
						range.Bounds.EndColumn = column;
						range.Sheet = context.Worksheet();
						range.Book = Context2.Document().Root();
						range.Context = context;
						return range;
					}
					Cell3 current = context.Cells().GetCell(row, column, false);
					Relay(cell, current);
					if (current.ValueKind() == CellKind6.Blank)
					{
						return null;
					}
					return ResolveCell(current);
				}
				}
			}
		}
		// Reads the cell, relays, and maps a blank cell to null.
		Cell3 target = context.Cells().GetCell(row, column, false);
		Relay(cell, target);
		if (target.ValueKind() == CellKind6.Blank)
		{
			return null;
		}
		return ResolveCell(target);
	}

	/// <summary>
	/// For rows 3 to 5 and column 2 only, the result is a 3 by 1 array, and cell (4,2) lands at
	/// [1][0]. Rows absent from the row collection are skipped and stay 0.0 even when skipBlank is
	/// false. A missing or blank cell returns an error unless skipBlank is set, and an error or
	/// non-numeric value returns an error unless skipInvalid is set; skipped cells become 0.0. The
	/// first failure ends the scan.
	/// </summary>
	private object FillDoubleMatrix(FormulaNode2 node, SheetContext context, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool skipInvalid, bool skipBlank)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new double[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			Track track = context.Cells().Rows().GetRow(row);
			if (track == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell3 current = track.FindAt(column);
				if (current == null)
				{
					if (!skipBlank)
					{
						return ErrorValue2.Value;
					}
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				object value = ResolveCell(current);
				if (value == null)
				{
					if (!skipBlank)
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
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					array[row - firstRow][column - firstColumn] = (double)value;
					break;
				case TypeCode.DateTime:
					// Dates become serial numbers in the workbook's date system.
					array[row - firstRow][column - firstColumn] = DateConverter.ToSerialDate((DateTime)value, Context2.BookModel().DateSystem());
					break;
				default:
					if (!skipInvalid)
					{
						return ErrorValue2.Value;
					}
					array[row - firstRow][column - firstColumn] = 0.0;
					break;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Missing rows, missing cells and blanks give 0.0, and the first error value found is returned
	/// at once. Values that are neither Double nor DateTime match no case, so they keep the 0.0 the
	/// array was created with.
	/// </summary>
	private object FillNumericMatrix(FormulaNode2 node, SheetContext context, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new double[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			Track track = context.Cells().Rows().GetRow(row);
			if (track == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell3 current = track.FindAt(column);
				if (current == null)
				{
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				object value = ResolveCell(current);
				if (value == null)
				{
					array[row - firstRow][column - firstColumn] = 0.0;
					continue;
				}
				if (value is ErrorValue2)
				{
					return value;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					array[row - firstRow][column - firstColumn] = (double)value;
					break;
				case TypeCode.DateTime:
					array[row - firstRow][column - firstColumn] = DateConverter.ToSerialDate((DateTime)value, Context2.BookModel().DateSystem());
					break;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Never returns an error: any value that is not a double, including errors, dates and text,
	/// becomes 0.0. Missing rows and cells keep the zero they were allocated with.
	/// </summary>
	private object FillValueMatrix(FormulaNode2 node, SheetContext context, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new double[lastColumn - firstColumn + 1];
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			Track track = context.Cells().Rows().GetRow(row);
			if (track == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell3 current = track.FindAt(column);
				if (current == null)
				{
					continue;
				}
				object value = ResolveCell(current);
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
