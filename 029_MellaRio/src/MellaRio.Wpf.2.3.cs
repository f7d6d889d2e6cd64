/*
 * These methods evaluate formula operands for a spreadsheet engine. They trim text or every item
 * of a jagged array result, coerce a string operand to a number, resolve a single-cell reference
 * in a way chosen by the label of the enclosing function node, and copy a rectangular cell range
 * into a double[][] matrix. Operands come from EvaluateOperand and cell contents from
 * ResolveValue, and the reference path calls Forward with the caller's context and the cell before
 * resolving it. An ErrorValue3 met along the way is passed back as the result rather than
 * converted. The label-to-index table used by EvaluateReference is built on first use into the
 * shared ColorIndexTable.FunctionMap and reused afterwards.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Supplies the book index written into returned references and the 1904 date setting used when
	/// dates become serial numbers.
	/// </summary>
	internal EvaluationContext Context2;

	/// <summary>
	/// Only the first child operand is evaluated. A null value becomes an empty string and an error
	/// passes through. An array is treated as an array of row arrays, and each non-null item is
	/// replaced by its trimmed ToString, skipping null rows and null items. The trimmed values are
	/// written back into the array that was evaluated, and that array is returned.
	/// </summary>
	private object TrimArrayValues(SpreadsheetNode node, EvaluationContext2 context)
	{
		SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
		object value = EvaluateOperand(argument, context);
		if (value == null)
		{
			return "";
		}
		if (value is ErrorValue3)
		{
			return value;
		}
		if (value is Array)
		{
			Array rows = (Array)value;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				// The cast requires every element of the outer array to be an Array itself or
				// null.
				Array items = (Array)rows.GetValue(rowIndex);
				if (items == null)
				{
					continue;
				}
				for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
				{
					object item = items.GetValue(itemIndex);
					if (item != null)
					{
						items.SetValue(item.ToString().Trim(), itemIndex);
					}
				}
			}
			return rows;
		}
		// Text conversion can itself produce an error, so the result is checked again before the
		// cast to string.
		value = ValueConverter.ToText(value);
		if (value is ErrorValue3)
		{
			return value;
		}
		return StringFunctions.Trim((string)value);
	}

	/// <summary>
	/// A null operand gives 0 and a Boolean gives an error. Any other non-string, for example a
	/// double 3.5, is returned unchanged. Only strings are parsed.
	/// </summary>
	private object CoerceToNumber(SpreadsheetNode node, EvaluationContext2 context)
	{
		int stringKey = 18;
		SpreadsheetNode argument = (SpreadsheetNode)node.Children()[0];
		object value = EvaluateOperand(argument, context);
		if (value == null)
		{
			return 0d;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return ErrorValue3.Value;
		}
		if (typeCode != TypeCode.String)
		{
			return value;
		}
		// Every occurrence of the text returned by CellsColor.b for key 18 is removed before
		// parsing, and text left empty after that removal is an error.
		string text = value.ToString().Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), null);
		if (text == "")
		{
			return ErrorValue3.Value;
		}
		// A string result from ParseNumber means the text was not read as a number, so it is
		// reported as an error.
		value = NameValidator.ParseNumber(text, true);
		if (value is string)
		{
			return ErrorValue3.Value;
		}
		return value;
	}

	/// <summary>
	/// Reads the single cell at (row, column) on the given sheet. The parent node's label, looked
	/// up in FunctionMap, selects one of fourteen behaviours. When there is no label or the label
	/// is not in the map, a non-blank cell gives its value and a blank cell gives null.
	/// </summary>
	private object EvaluateReference(SpreadsheetNode node, WorkbookContext sheet, EvaluationContext2 context, int row, int column)
	{
		int stringKey = 11;
		EvaluationContext2 cell;
		object value;
		// With no parent node the resolved value is returned directly, without the blank-to-null
		// step used on the other paths.
		if (node == null || node.Parent() == null)
		{
			cell = sheet.GetCells().GetCell(row, column, false);
			Forward(context, cell);
			return ResolveValue(cell);
		}
		string functionName = node.Parent().Label();
		int functionIndex;
		if (functionName != null)
		{
			// The map is assigned only after all fourteen entries are added. Dictionary.Add throws
			// on a repeated key, so the fourteen decoded keys must all differ.
			if (ColorIndexTable.FunctionMap == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(14);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 0);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 1);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 2);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 3);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 4);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 5);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 6);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 7);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 8);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 9);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 10);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 11);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 12);
				map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 13);
				ColorIndexTable.FunctionMap = map;
			}
			if (ColorIndexTable.FunctionMap.TryGetValue(functionName, out functionIndex))
			{
				switch (functionIndex)
				{
					case 0:
					{
						// When this node is the parent's second child, a one-cell CellAnchor is
						// returned instead of a value. The row value fills both column-named
						// bounds and the column value fills both row-named bounds. Only SheetIndex
						// is set, unlike cases 11 to 13.
						if (node.Parent().Children()[1] == (object)node)
						{
							CellAnchor reference = default(CellAnchor);
							reference.Range.FirstColumn = row;
							reference.Range.LastColumn = row;
							reference.Range.FirstRow = column;
							reference.Range.LastRow = column;
							reference.SheetIndex = sheet.GetSheetIndex();
							return reference;
						}
						cell = sheet.GetCells().GetCell(row, column, false);
						Forward(context, cell);
						if (cell.GetDataType() != CellDataType2.Blank)
						{
							return ResolveValue(cell);
						}
						return null;
					}
					case 1:
						// This is one-based, so column 0 gives 1.0.
						return (double)(column + 1);
					case 2:
					case 3:
						return 1d;
					case 4:
						cell = sheet.GetCells().GetCell(row, column, false);
						Forward(context, cell);
						return ResolveValue(cell);
					// A blank cell counts 0. If the parent label equals the key-11 text, any
					// non-null value counts 1. Otherwise only a double counts 1.
					case 5:
					case 6:
						cell = sheet.GetCells().GetCell(row, column, false);
						Forward(context, cell);
						value = ResolveValue(cell);
						if (value == null)
						{
							return 0d;
						}
						if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey))
						{
							return 1d;
						}
						if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
						{
							return 0d;
						}
						return 1d;
					case 7:
					case 8:
					{
						// This overload of GetCell is called without the false argument and can
						// return null, which gives null before Forward is called.
						cell = sheet.GetCells().GetCell(row, column);
						if (cell == null)
						{
							return null;
						}
						Forward(context, cell);
						value = ResolveValue(cell);
						// Under the matching label, a node that is not the parent's first child
						// gets its raw value back. Every other case falls through to the Boolean
						// coercion below.
						if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey) && node.Parent().Children()[0] != (object)node)
						{
							return value;
						}
						if (value == null)
						{
							return false;
						}
						if (value is ErrorValue3)
						{
							return value;
						}
						TypeCode typeCode = Type.GetTypeCode(value.GetType());
						if (typeCode == TypeCode.Double)
						{
							double number = (double)value;
							// No nonzero double has a magnitude below double.Epsilon, so only 0
							// and -0 give false, while 0.0001 gives true.
							if (Math.Abs(number) < double.Epsilon)
							{
								return false;
							}
							return true;
						}
						if (typeCode == TypeCode.Boolean)
						{
							return (bool)value;
						}
						// The uppercased text is compared with two decoded strings, one giving
						// true and the other false. Any other text gives null.
						string text = value.ToString().ToUpper();
						if (text == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey))
						{
							return true;
						}
						if (text == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey))
						{
							return false;
						}
						return null;
					}
					case 9:
						// This is one-based, so row 4 gives 5.0.
						return (double)(row + 1);
					case 10:
						cell = sheet.GetCells().GetCell(row, column, false);
						Forward(context, cell);
						if (cell.GetDataType() != CellDataType2.Blank)
						{
							return ResolveValue(cell);
						}
						return null;
					case 11:
					case 12:
					{
						// A full one-cell reference that also carries the book index from Context2
						// and the sheet object itself.
						CellAnchor reference = default(CellAnchor);
						reference.Range.FirstColumn = row;
						reference.Range.LastColumn = row;
						reference.Range.FirstRow = column;
						reference.Range.LastRow = column;
						reference.BookIndex = Context2.GetBook().GetIndex();
						reference.SheetIndex = sheet.GetSheetIndex();
						reference.Sheet = sheet;
						return reference;
					}
					case 13:
					{
						if (node.Parent().Children()[1] == (object)node)
						{
							CellAnchor reference = default(CellAnchor);
							reference.Range.FirstColumn = row;
							reference.Range.LastColumn = row;
							reference.Range.FirstRow = column;
							reference.Range.LastRow = column;
							reference.SheetIndex = sheet.GetSheetIndex();
							reference.BookIndex = Context2.GetBook().GetIndex();
							reference.Sheet = sheet;
							return reference;
						}
						cell = sheet.GetCells().GetCell(row, column, false);
						Forward(context, cell);
						if (cell.GetDataType() != CellDataType2.Blank)
						{
							return ResolveValue(cell);
						}
						return null;
					}
				}
			}
		}
		// Reached when the label is null or not found in the map.
		cell = sheet.GetCells().GetCell(row, column, false);
		Forward(context, cell);
		if (cell.GetDataType() != CellDataType2.Blank)
		{
			return ResolveValue(cell);
		}
		return null;
	}

	/// <summary>
	/// The matrix is sized from the inclusive bounds, so rows 2..4 and columns 1..2 give a 3 by 2
	/// array. A row missing from the sheet is skipped and its entries stay at their default of 0,
	/// even when allowBlank is false. A missing cell or null value is an error unless allowBlank is
	/// true, and then it becomes 0. An error value, text or Boolean ends the whole call, returning
	/// a single value in place of the matrix, unless skipInvalid is true, and then it becomes 0.
	/// Dates become serial numbers using the workbook's 1904 setting.
	/// </summary>
	private object BuildNumericMatrix(SpreadsheetNode node, WorkbookContext sheet, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool skipInvalid, bool allowBlank)
	{
		double[][] matrix = new double[lastRow - firstRow + 1][];
		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			matrix[index] = new double[lastColumn - firstColumn + 1];
		}
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			Row2 rowData = sheet.GetCells().GetRows().GetRow(rowIndex);
			if (rowData == null)
			{
				continue;
			}
			for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
			{
				EvaluationContext2 cell = rowData.GetCell(columnIndex);
				if (cell == null)
				{
					if (!allowBlank)
					{
						return ErrorValue3.Value;
					}
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				object value = ResolveValue(cell);
				if (value == null)
				{
					if (!allowBlank)
					{
						return ErrorValue3.Value;
					}
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				if (value is ErrorValue3)
				{
					if (!skipInvalid)
					{
						return value;
					}
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						matrix[rowIndex - firstRow][columnIndex - firstColumn] = (double)value;
						break;
					case TypeCode.DateTime:
						matrix[rowIndex - firstRow][columnIndex - firstColumn] = DateConverter.ToSerialNumber((DateTime)value, Context2.GetSettings().IsDate1904());
						break;
					default:
						if (!skipInvalid)
						{
							return ErrorValue3.Value;
						}
						matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
						break;
				}
			}
		}
		return matrix;
	}

	/// <summary>
	/// Missing rows, missing cells and blank values all give 0. The first error value found is
	/// returned in place of the matrix. Doubles and dates are stored, while any other type leaves
	/// its entry at the default of 0 without an error.
	/// </summary>
	private object BuildValueMatrix(SpreadsheetNode node, WorkbookContext sheet, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] matrix = new double[lastRow - firstRow + 1][];
		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			matrix[index] = new double[lastColumn - firstColumn + 1];
		}
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			Row2 rowData = sheet.GetCells().GetRows().GetRow(rowIndex);
			if (rowData == null)
			{
				continue;
			}
			for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
			{
				EvaluationContext2 cell = rowData.GetCell(columnIndex);
				if (cell == null)
				{
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				object value = ResolveValue(cell);
				if (value == null)
				{
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
					continue;
				}
				if (value is ErrorValue3)
				{
					return value;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Double:
						matrix[rowIndex - firstRow][columnIndex - firstColumn] = (double)value;
						break;
					case TypeCode.DateTime:
						matrix[rowIndex - firstRow][columnIndex - firstColumn] = DateConverter.ToSerialNumber((DateTime)value, Context2.GetSettings().IsDate1904());
						break;
				}
			}
		}
		return matrix;
	}

	/// <summary>
	/// This version never fails. Only double values are copied, and errors, dates, text, Booleans,
	/// blanks, missing cells and missing rows all leave 0.
	/// </summary>
	private object BuildNumericMatrix(SpreadsheetNode node, WorkbookContext sheet, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		double[][] matrix = new double[lastRow - firstRow + 1][];
		for (int index = 0; index <= lastRow - firstRow; index++)
		{
			matrix[index] = new double[lastColumn - firstColumn + 1];
		}
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			Row2 rowData = sheet.GetCells().GetRows().GetRow(rowIndex);
			if (rowData == null)
			{
				continue;
			}
			for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
			{
				EvaluationContext2 cell = rowData.GetCell(columnIndex);
				if (cell == null)
				{
					continue;
				}
				object value = ResolveValue(cell);
				if (value is double)
				{
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = (double)value;
				}
				else
				{
					matrix[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
				}
			}
		}
		return matrix;
	}
}
