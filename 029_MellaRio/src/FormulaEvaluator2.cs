/*
 * Evaluates an HLOOKUP-style formula. It checks for three or four arguments, then evaluates the
 * lookup value, the 1-based row index, the table and the optional match-mode flag. FindColumn
 * searches only the table's first row, picking a strategy by the lookup value's type, and hands
 * numbers and dates to FindNumericColumn. The column it returns is then read straight from the
 * worksheet when the table was a range reference, or from the array of rows otherwise.
 */
using System;

internal partial class HLookupFunction
{
	internal static object EvaluateFunction(FormulaEvaluator3 evaluator, DocumentNode node, Cell cell)
	{
		int @as = 11;
		// Any argument count other than three or four throws, with a message built from the
		// worksheet name and the cell address.
		if (node.Children() == null || (node.Children().Count != 4 && node.Children().Count != 3))
			throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", @as) + cell.Context().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", @as) + cell.Address());

		object lookupValue = evaluator.EvaluateToken((DocumentNode)node.Children()[0], cell);
		if (lookupValue == null)
			return ErrorValue2.NA;

		object table = null;
		bool isRange = false;
		int rowIndex = -1;
		// ParseNumericText lets numeric text count as a number; any result that is not a double
		// yields #VALUE!.
		object indexValue = FormulaHelper.ParseNumericText(evaluator.EvaluateToken((DocumentNode)node.Children()[2], cell), evaluator.Context.GetWorkbook().IsDate1904());
		if (!(indexValue is double))
			return ErrorValue2.Value;
		// The int cast truncates before the shift to zero-based, so 2.9 selects row 1, while 0.5
		// gives -1 and so #VALUE!.
		rowIndex = (int)ValueConverter.ToDouble(indexValue) - 1;
		if (rowIndex < 0)
			return ErrorValue2.Value;

		table = evaluator.EvaluateToken((DocumentNode)node.Children()[1], cell);
		if (table == null)
			return table;
		if (table is ErrorValue2)
			return table;

		CellAnchor anchor = default(CellAnchor);
		// Only the range's first row is read into the array, since that row is all FindColumn
		// searches. The index is checked against the range height, so rows 5 to 9 allow a rowIndex
		// up to 4.
		if (table is CellAnchor)
		{
			anchor = (CellAnchor)table;
			table = evaluator.ReadRangeValues(node, evaluator.Context.GetWorksheets().GetSheet(anchor.SheetIndex), cell, anchor.Range.FirstRow, anchor.Range.FirstRow, anchor.Range.FirstColumn, anchor.Range.LastColumn);
			isRange = true;
			if (rowIndex > anchor.Range.LastRow - anchor.Range.FirstRow)
				return ErrorValue2.Ref;
		}

		if (!(table is Array))
			return ErrorValue2.Ref;

		// Approximate matching is the default. A boolean flag is used as given, a number or date
		// turns it off only when it equals zero, text gives #VALUE! and any other type keeps the
		// default.
		bool approximate = true;
		if (node.Children().Count == 4)
		{
			object rangeLookup = evaluator.EvaluateToken((DocumentNode)node.Children()[3], cell);
			if (rangeLookup is ErrorValue2)
				return rangeLookup;

			TypeCode typeCode = Type.GetTypeCode(rangeLookup.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				approximate = (bool)rangeLookup;
			}
			else
			{
				switch (typeCode)
				{
					case TypeCode.Double:
						if ((double)rangeLookup == 0d)
							approximate = false;
						break;
					case TypeCode.DateTime:
						double serial = FormatDetector.ToSerialDate((DateTime)rangeLookup, evaluator.Context.GetWorkbook().IsDate1904());
						if (serial == 0d)
							approximate = false;
						break;
					case TypeCode.String:
						return ErrorValue2.Value;
				}
			}
		}

		// The match is either a zero-based column offset as a double or an error value, which is
		// returned unchanged.
		object match = FindColumn(evaluator, lookupValue, table, approximate);
		if (!(match is double))
			return match;
		int column = (int)ValueConverter.ToDouble(match);

		if (isRange)
		{
			// The target is read from the sheet at the range's offset; a missing cell gives null
			// rather than an error.
			Cell target = evaluator.Context.GetWorksheets().GetSheet(anchor.SheetIndex).GetCells().GetCell(anchor.Range.FirstRow + rowIndex, anchor.Range.FirstColumn + column);
			if (target == null)
				return null;
			return evaluator.WriteRecord(target);
		}

		// Without a range reference the table is an array of row arrays, and an index past its row
		// count gives #REF!.
		Array rows = (Array)table;
		if (rowIndex >= rows.Length)
			return ErrorValue2.Ref;
		Array values = (Array)rows.GetValue(rowIndex);
		return values.GetValue(column);
	}

	private static object FindColumn(FormulaEvaluator3 evaluator, object lookupValue, object table, bool approximate)
	{
		int found = -1;
		if (lookupValue is ErrorValue2)
			return lookupValue;

		TypeCode typeCode = Type.GetTypeCode(lookupValue.GetType());
		// The first boolean cell equal to the lookup flag wins; cells of other types are skipped.
		if (typeCode == TypeCode.Boolean)
		{
			bool flag = (bool)lookupValue;
			Array row = (Array)((Array)table).GetValue(0);
			for (int index = 0; index < row.Length; index++)
			{
				object item = row.GetValue(index);
				if (item == null || !(item is bool))
					continue;
				if (flag == (bool)item)
					return (double)index;
			}
			return ErrorValue2.NA;
		}

		switch (typeCode)
		{
			case TypeCode.Double:
				return FindNumericColumn(evaluator, (double)lookupValue, (Array)table, approximate);
			case TypeCode.DateTime:
			{
				double serial = FormatDetector.ToSerialDate((DateTime)lookupValue, evaluator.Context.GetWorkbook().IsDate1904());
				return FindNumericColumn(evaluator, serial, (Array)table, approximate);
			}
			case TypeCode.String:
			{
				string text = (string)lookupValue;
				// Both sides are upper-cased, so the comparison ignores case.
				text = text.ToUpper();
				Array row = (Array)((Array)table).GetValue(0);
				for (int index = 0; index < row.Length; index++)
				{
					object item = row.GetValue(index);
					if (item == null)
						continue;
					string itemText = item.ToString().ToUpper();
					if (itemText == text)
						return (double)index;
					// In approximate mode, a header whose text occurs inside the lookup text
					// counts as a candidate, and the last such column is kept. An exact match
					// still returns at once.
					if (approximate && text.IndexOf(itemText) != -1)
						found = index;
				}
				if (!approximate)
					return ErrorValue2.NA;
				if (found == -1)
					return ErrorValue2.NA;
				return (double)found;
			}
			default:
				return ErrorValue2.Value;
		}
	}

	private static object FindNumericColumn(FormulaEvaluator3 evaluator, double lookupValue, Array table, bool approximate)
	{
		if (!approximate)
		{
			Array row = (Array)table.GetValue(0);
			for (int index = 0; index < row.Length; index++)
			{
				object item = row.GetValue(index);
				if (item == null)
					continue;
				item = FormulaHelper.ParseNumericText(item, evaluator.Context.GetWorkbook().IsDate1904());
				if (!(item is double))
					continue;
				// Because double.Epsilon is the smallest positive double, this test holds only
				// when the two values are equal.
				if (Math.Abs(lookupValue - (double)item) < double.Epsilon)
					return (double)index;
			}
			return ErrorValue2.NA;
		}

		int found = -1;
		Array values = (Array)table.GetValue(0);
		int count = values.Length;
		int column = 0;
		while (column < count)
		{
			object item = values.GetValue(column);
			if (item != null)
			{
				item = FormulaHelper.ParseNumericText(item, evaluator.Context.GetWorkbook().IsDate1904());
				if (item is double)
				{
					double value = (double)item;
					// On an exact match the scan runs on through adjacent equal values and returns
					// the last of them, so [1,3,3,5] with lookup 3 gives column 2.
					if (Math.Abs(lookupValue - value) < double.Epsilon)
					{
						if (column == count - 1)
							return (double)column;
						found = column;
						column++;
						while (column != count)
						{
							object next = values.GetValue(column);
							if (next == null && found >= count / 2)
								return (double)found;
							next = FormulaHelper.ParseNumericText(next, evaluator.Context.GetWorkbook().IsDate1904());
							if (!(next is double))
								return (double)found;
							if (!(Math.Abs(lookupValue - (double)next) < double.Epsilon))
								return (double)found;
							found = column;
							column++;
						}
						return (double)found;
					}
					// Found tracks the last column holding a smaller value, so [1,3,3,5] with
					// lookup 4 also yields column 2.
					if (value < lookupValue)
						found = column;
				}
			}
			column++;
		}

		if (found == -1)
			return ErrorValue2.NA;
		return (double)found;
	}
}
