/*
 * Evaluates formula functions whose arguments may be arrays or cell ranges, reading argument nodes
 * from a DocumentNode's children and resolving each through ResolveValue. EvaluateArrayFunction
 * picks between a second and optional third argument by a condition, element by element when the
 * condition resolves to a jagged array. ResolveRangeArgument picks a row, column or single element
 * out of an array, scalar or CellAnchor range by one-based indices, where index 0 selects a whole
 * row or column. EvaluateLogicalArgument calls EvaluateNode2 with a Boolean flag taken from an
 * optional second argument. Error values from resolved arguments are returned rather than thrown;
 * a bad argument count throws CriteriaException.
 */
using jmp = MellaRio;
using ulm = System;

internal partial class FormulaEvaluator7
{
	private object EvaluateArrayFunction(DocumentNode node, Cell cell)
	{
		// Only two or three arguments are accepted: condition, value when true, and an optional
		// value when false.
		if (node.Children() == null || (node.Children().Count != 2 && node.Children().Count != 3))
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + cell.Context().Document().jvp() + jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + cell.Address());
		}
		object condition = ResolveValue((DocumentNode)node.Children()[0], cell);
		if (condition is ErrorValue2)
		{
			return condition;
		}
		// When the true-branch node carries the payload marker, every true position in the array
		// result becomes ExcelConstants.ZeroDoubleValue instead of a looked-up value.
		bool valueIfTrueEmpty = ((DocumentNode)node.Children()[1]).HasPayloadMarker();
		if (condition is object[][])
		{
			object valueIfTrue = ResolveValue((DocumentNode)node.Children()[1], cell);
			object valueIfFalse = null;
			if (node.Children().Count == 3)
			{
				valueIfFalse = ResolveValue((DocumentNode)node.Children()[2], cell);
			}
			// The three operands are regrouped together and cast back to jagged arrays. The true
			// and false groups may be null, so the loop checks them before indexing.
			object[] grouped = JaggedArrayMath.RegroupJagged(new object[] { condition, valueIfTrue, valueIfFalse });
			object[][] conditions = (object[][])grouped[0];
			object[][] trueValues = (object[][])grouped[1];
			object[][] falseValues = (object[][])grouped[2];
			object[][] result = new object[conditions.Length][];
			for (int row = 0; row < conditions.Length; row++)
			{
				// A null condition row leaves the matching result row null.
				if (conditions[row] == null)
				{
					continue;
				}
				object[] conditionRow = conditions[row];
				result[row] = new object[conditionRow.Length];
				for (int column = 0; column < conditionRow.Length; column++)
				{
					object flag = FormulaHelper.ToBooleanValue(conditionRow[column], Context.Document().xip());
					// The first condition element that does not convert to a bool ends the whole
					// evaluation and returns that value in place of the array.
					if (!(flag is bool))
					{
						return flag;
					}
					if ((bool)flag)
					{
						if (valueIfTrueEmpty)
						{
							result[row][column] = ExcelConstants.ZeroDoubleValue;
						}
						else if (trueValues != null && trueValues[row] != null)
						{
							result[row][column] = trueValues[row][column];
						}
					}
					else if (node.Children().Count == 2)
					{
						// In the two-argument form, false positions hold the Boolean false rather
						// than null.
						result[row][column] = false;
					}
					else if (falseValues != null && falseValues[row] != null)
					{
						result[row][column] = falseValues[row][column];
					}
				}
			}
			return result;
		}
		// A scalar condition resolves only the chosen branch, so the other branch is never
		// evaluated.
		object test = FormulaHelper.ToBooleanValue(condition, Context.Document().xip());
		if (!(test is bool))
		{
			return test;
		}
		if ((bool)test)
		{
			return ResolveValue((DocumentNode)node.Children()[1], cell);
		}
		if (node.Children().Count == 2)
		{
			return false;
		}
		return ResolveValue((DocumentNode)node.Children()[2], cell);
	}

	private object ResolveRangeArgument(DocumentNode node, Cell cell)
	{
		if (node.Children() == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.Context().Document().jvp() + jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.Address());
		}
		object source = ResolveValue((DocumentNode)node.Children()[0], cell);
		if (source is ErrorValue2)
		{
			return source;
		}
		// Row and column indices default to 1 when omitted. A row node with the payload marker
		// becomes 0, which selects a whole column, while a marked column node keeps the default 1.
		object rowArgument = 1d;
		if (node.Children().Count > 1)
		{
			DocumentNode rowNode = (DocumentNode)node.Children()[1];
			if (rowNode.HasPayloadMarker())
			{
				rowArgument = 0d;
			}
			else
			{
				rowArgument = ResolveValue(rowNode, cell);
				rowArgument = FormulaHelper.ParseNumericText(rowArgument, Context.Document().xip());
				if (rowArgument is ErrorValue2)
				{
					return rowArgument;
				}
			}
		}
		object columnArgument = 1d;
		if (node.Children().Count > 2)
		{
			DocumentNode columnNode = (DocumentNode)node.Children()[2];
			if (!columnNode.HasPayloadMarker())
			{
				columnArgument = ResolveValue(columnNode, cell);
				columnArgument = FormulaHelper.ParseNumericText(columnArgument, Context.Document().xip());
				if (columnArgument is ErrorValue2)
				{
					return columnArgument;
				}
			}
		}
		// After numeric parsing, both indices must be doubles, otherwise the result is
		// ErrorValue2.Value.
		if (!(rowArgument is double) || !(columnArgument is double))
		{
			return ErrorValue2.Value;
		}
		if (!(source is CellAnchor))
		{
			if (source is ulm.Array)
			{
				object[] rows = (object[])source;
				if (rows.Length == 0)
				{
					return ErrorValue2.Ref;
				}
				// For arrays the indices are one-based. For example, row 2 and column 3 give index
				// 1, then rows[1][2].
				int index = (int)ValueConverter.ToDouble(rowArgument);
				// Row 0 selects column (columnArgument - 1) from every row. A one-row array yields
				// that single element, otherwise a jagged array of one-element rows.
				if (index == 0)
				{
					index = (int)ValueConverter.ToDouble(columnArgument);
					index--;
					object[] firstRow = (object[])rows[0];
					if (index > firstRow.Length - 1)
					{
						return ErrorValue2.Ref;
					}
					if (rows.Length == 1)
					{
						return firstRow[index];
					}
					object[][] column = new object[rows.Length][];
					for (int i = 0; i < rows.Length; i++)
					{
						object[] current = (object[])rows[i];
						column[i] = new object[] { current[index] };
					}
					return column;
				}
				index--;
				// A row index past the last row is accepted only for a one-row array, where it
				// indexes into that row. For example, row 3 on {a,b,c} returns c.
				if (index > rows.Length - 1)
				{
					if (rows.Length != 1)
					{
						return ErrorValue2.Ref;
					}
					object[] single = (object[])rows[0];
					if (index >= single.Length)
					{
						return ErrorValue2.Ref;
					}
					return single[index];
				}
				rows = (object[])rows[index];
				index = (int)ValueConverter.ToDouble(columnArgument);
				// Column 0 returns the whole chosen row, wrapped as a one-row jagged array, or its
				// only element when the row has length one.
				if (index == 0)
				{
					if (rows.Length != 1)
					{
						return new object[] { rows };
					}
					return rows[0];
				}
				index--;
				if (index > rows.Length - 1)
				{
					return ErrorValue2.Ref;
				}
				return rows[index];
			}
			// A scalar source answers only to row 1 and column 1; any other pair gives
			// ErrorValue2.Ref.
			if ((int)ValueConverter.ToDouble(rowArgument) != 1 || (int)ValueConverter.ToDouble(columnArgument) != 1)
			{
				return ErrorValue2.Ref;
			}
			return source;
		}
		CellAnchor anchor = (CellAnchor)source;
		Allocator sheet = Context.Sheets().rgm(anchor.SheetIndex).jvi();
		RangeBounds bounds = anchor.Range;
		// For ranges, the row index offsets X from FirstX and the column index offsets Y from
		// FirstY. For example, X 5..7, Y 2..4 with row 2 and column 3 target X 6, Y 4.
		int rowOffset = (int)ValueConverter.ToDouble(rowArgument);
		int columnOffset = (int)ValueConverter.ToDouble(columnArgument);
		if (rowOffset == 0)
		{
			int firstY = 0;
			int lastY = 0;
			if (columnOffset == 0)
			{
				firstY = bounds.FirstY;
				lastY = bounds.LastY;
			}
			else
			{
				columnOffset--;
				lastY = firstY = bounds.FirstY + columnOffset;
			}
			// A range one X wide reduces to the single cell at the chosen Y.
			if (bounds.FirstX == bounds.LastX)
			{
				Cell target = sheet.GetCellOrCreate(bounds.FirstX, firstY);
				if (target == null)
				{
					return null;
				}
				return GetCellValue(target);
			}
			string parentName;
			// When the parent node's name matches this string, the narrowed bounds are written
			// back into the anchor and the reference is returned instead of values.
			if (node.Parent() != null && (parentName = node.Parent().Name()) != null && parentName == jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				bounds.FirstY = firstY;
				bounds.LastY = lastY;
				anchor.Range = bounds;
				return anchor;
			}
			// Otherwise the selected strip is evaluated into values across the chosen Y span.
			return EvaluateExpression(node, sheet.Document(), cell, bounds.FirstX, bounds.LastX, firstY, lastY, false, true);
		}
		if (columnOffset == 0)
		{
			rowOffset--;
			int rowIndex = bounds.FirstX + rowOffset;
			// A row index past LastX gives ErrorValue2.Ref before any cell is read.
			if (rowIndex > bounds.LastX)
			{
				return ErrorValue2.Ref;
			}
			if (bounds.FirstY == bounds.LastY)
			{
				Cell target = sheet.GetCellOrCreate(rowIndex, bounds.FirstY);
				if (target == null)
				{
					return null;
				}
				return GetCellValue(target);
			}
			string parentName;
			if (node.Parent() != null && (parentName = node.Parent().Name()) != null && parentName == jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				bounds.FirstX = rowIndex;
				bounds.LastX = rowIndex;
				anchor.Range = bounds;
				return anchor;
			}
			return BuildValueGridWithFlag(node, sheet.Document(), cell, rowIndex, rowIndex, bounds.FirstY, bounds.LastY, false);
		}
		rowOffset--;
		columnOffset--;
		// In a range one X wide, a nonzero row offset is reused as the column offset, and the
		// given column is dropped. For example, X 5..5, Y 2..4 with row 3 and column 1 target Y 4.
		if (bounds.FirstX == bounds.LastX && rowOffset > 0)
		{
			columnOffset = rowOffset;
			rowOffset = 0;
		}
		if (bounds.FirstX + rowOffset > bounds.LastX || bounds.FirstY + columnOffset > bounds.LastY)
		{
			return ErrorValue2.Ref;
		}
		int targetRow = bounds.FirstX + rowOffset;
		int targetColumn = bounds.FirstY + columnOffset;
		// When the parent is the matched node, its own parent's name decides whether a one-cell
		// anchor is returned instead of the cell value.
		if (node.Parent() != null)
		{
			string functionName = node.Parent().Name();
			if (functionName == jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				functionName = node.Parent().Parent().Name();
			}
			if (functionName != null && (functionName == jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) || functionName == jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
			{
				bounds.LastX = bounds.FirstX = targetRow;
				bounds.LastY = bounds.FirstY = targetColumn;
				anchor.Range = bounds;
				return anchor;
			}
		}
		// A null cell from GetCellOrCreate yields null rather than an error.
		Cell found = sheet.GetCellOrCreate(targetRow, targetColumn);
		if (found == null)
		{
			return null;
		}
		return GetCellValue(found);
	}

	private object EvaluateLogicalArgument(DocumentNode node, Cell cell)
	{
		// With a single argument, EvaluateNode2 runs with the flag true.
		if (node.Children().Count == 1)
		{
			return EvaluateNode2(node, cell, true);
		}
		if (node.Children().Count != 2)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Context().Document().jvp() + jmp.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Address());
		}
		DocumentNode argumentNode = (DocumentNode)node.Children()[1];
		object argument = ResolveValue(argumentNode, cell);
		ulm.TypeCode typeCode = ulm.Type.GetTypeCode(argument.GetType());
		if (typeCode == ulm.TypeCode.Boolean)
		{
			// A Boolean second argument is passed through unchanged as the flag. Types other than
			// Boolean or Double give ErrorValue2.Ref.
			return EvaluateNode2(node, cell, (bool)argument);
		}
		if (typeCode == ulm.TypeCode.Double)
		{
			double number = (double)argument;
			if (ulm.Math.Abs(number - (int)number) < double.Epsilon)
			{
				return EvaluateNode2(node, cell, false);
			}
			return EvaluateNode2(node, cell, true);
		}
		return ErrorValue2.Ref;
	}
}
