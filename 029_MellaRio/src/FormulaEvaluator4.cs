/*
 * Evaluates a table lookup: it finds the lookup value in the first row of a table and returns the
 * entry in the matched column at a 1-based row offset. EvaluateFunction checks the three or four
 * arguments, resolves the table and picks exact or approximate matching. FindMatch then dispatches
 * on the lookup value's type, and FindNumberMatch handles numbers and dates. A match comes back as
 * a 0-based column index in a double; any other result is an error value that is returned
 * unchanged.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
	internal static object EvaluateFunction(FormulaEvaluator7 evaluator, DocumentNode node, Cell cell)
	{
		// Three arguments means approximate matching; a fourth can switch it to exact.
		if (node.Children() == null || (node.Children().Count != 4 && node.Children().Count != 3))
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, RecordTableEnumerator.b("", 0) + cell.Context().aect().jvp() + RecordTableEnumerator.b("", 0) + cell.Address());
		}
		object lookupValue = evaluator.ResolveValue((DocumentNode)node.Children()[0], cell);
		if (lookupValue == null)
		{
			lookupValue = 0.0;
		}
		object table = null;
		bool isRange = false;
		int rowIndex = -1;
		object rowArgument = FormulaHelper.ParseNumericText(evaluator.ResolveValue((DocumentNode)node.Children()[2], cell), evaluator.Context.adat().xip());
		if (!(rowArgument is double))
		{
			return ErrorValue2.InvalidValue;
		}
		// The 1-based argument is truncated and made 0-based, so 2.7 gives 1 and 0.5 gives -1,
		// which is rejected.
		rowIndex = (int)ValueConverter.ToDouble(rowArgument) - 1;
		if (rowIndex < 0)
		{
			return ErrorValue2.InvalidValue;
		}
		table = evaluator.ResolveValue((DocumentNode)node.Children()[1], cell);
		if (table == null)
		{
			return null;
		}
		if (table is ErrorValue2)
		{
			return table;
		}
		CellAnchor anchor = default(CellAnchor);
		if (table is CellAnchor)
		{
			anchor = (CellAnchor)table;
			// Both row bounds passed are abqk, so only that row of the range is resolved, and that
			// row is all FindMatch searches.
			table = evaluator.ResolveRangeValue(node, evaluator.Context.adbc().rgm(anchor.SheetIndex), cell, anchor.Range.abqk, anchor.Range.abqk, anchor.Range.abqm, anchor.Range.abqn);
			isRange = true;
			// With abqk 5 and abql 9, rowIndex can be at most 4, so a row argument of 6 yields a
			// reference error.
			if (rowIndex > anchor.Range.abql - anchor.Range.abqk)
			{
				return ErrorValue2.Reference;
			}
		}
		if (!(table is Array))
		{
			return ErrorValue2.Reference;
		}
		bool approximate = true;
		if (node.Children().Count == 4)
		{
			object rangeLookup = evaluator.ResolveValue((DocumentNode)node.Children()[3], cell);
			if (rangeLookup is ErrorValue2)
			{
				return rangeLookup;
			}
			// Only false, zero, or a date whose serial is zero selects exact matching, and text is
			// rejected. Any other type leaves matching approximate.
			switch (Type.GetTypeCode(rangeLookup.GetType()))
			{
			case TypeCode.Boolean:
				approximate = (bool)rangeLookup;
				break;
			case TypeCode.Double:
				if ((double)rangeLookup == 0.0)
				{
					approximate = false;
				}
				break;
			case TypeCode.DateTime:
				if (FormatDetector.ToSerialDate((DateTime)rangeLookup, evaluator.Context.adat().xip()) == 0.0)
				{
					approximate = false;
				}
				break;
			case TypeCode.String:
				return ErrorValue2.InvalidValue;
			}
		}
		object match = FindMatch(evaluator, lookupValue, table, approximate);
		if (!(match is double))
		{
			return match;
		}
		int columnIndex = (int)ValueConverter.ToDouble(match);
		// For a range, the result is read live from the sheet at the row offset and matched
		// column, and a missing cell gives null.
		if (isRange)
		{
			Cell target = evaluator.Context.adbc().rgm(anchor.SheetIndex).jvi().GetCell(anchor.Range.abqk + rowIndex, anchor.Range.abqm + columnIndex);
			if (target != null)
			{
				return evaluator.GetCellValue(target);
			}
			return null;
		}
		Array rows = (Array)table;
		// For an array table, a row beyond its length gives a reference error instead of an
		// exception.
		if (rowIndex < rows.Length)
		{
			Array row = (Array)rows.GetValue(rowIndex);
			return row.GetValue(columnIndex);
		}
		return ErrorValue2.Reference;
	}

	private static object FindMatch(FormulaEvaluator7 evaluator, object lookupValue, object lookupArray, bool approximate)
	{
		int matchIndex = -1;
		if (lookupValue is ErrorValue2)
		{
			return lookupValue;
		}
		// A nested-array lookup value is reduced to its first element.
		if (lookupValue is object[][])
		{
			lookupValue = ((object[][])lookupValue)[0][0];
		}
		if (lookupValue == null)
		{
			lookupValue = 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(lookupValue.GetType());
		// Booleans only ever match exactly, whatever the approximate flag says.
		if (typeCode == TypeCode.Boolean)
		{
			bool flag = (bool)lookupValue;
			Array values = (Array)((Array)lookupArray).GetValue(0);
			for (int i = 0; i < values.Length; i++)
			{
				object item = values.GetValue(i);
				if (item is bool && flag == (bool)item)
				{
					return (double)i;
				}
			}
			return ErrorValue2.NotAvailable;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return FindNumberMatch(evaluator, (double)lookupValue, (Array)lookupArray, approximate);
		case TypeCode.DateTime:
		{
			double serial = FormatDetector.ToSerialDate((DateTime)lookupValue, evaluator.Context.adat().xip());
			return FindNumberMatch(evaluator, serial, (Array)lookupArray, approximate);
		}
		case TypeCode.String:
		{
			string text = ((string)lookupValue).ToUpper();
			Array values = (Array)((Array)lookupArray).GetValue(0);
			for (int i = 0; i < values.Length; i++)
			{
				object item = values.GetValue(i);
				if (item == null)
				{
					continue;
				}
				string itemText = item.ToString().ToUpper();
				if (itemText == text)
				{
					return (double)i;
				}
				// In approximate mode, the last entry whose text is contained in the lookup text
				// wins. With lookup "APPLE PIE" and entries "APP" and "PIE", the result is 1.
				if (approximate && text.IndexOf(itemText) != -1)
				{
					matchIndex = i;
				}
			}
			if (!approximate || matchIndex == -1)
			{
				return ErrorValue2.NotAvailable;
			}
			return (double)matchIndex;
		}
		default:
			return ErrorValue2.InvalidValue;
		}
	}

	private static object FindNumberMatch(FormulaEvaluator7 evaluator, double lookupValue, Array lookupArray, bool approximate)
	{
		if (!approximate)
		{
			Array row = (Array)lookupArray.GetValue(0);
			for (int i = 0; i < row.Length; i++)
			{
				object item = row.GetValue(i);
				if (item == null)
				{
					continue;
				}
				item = FormulaHelper.ParseNumericText(item, evaluator.Context.adat().xip());
				// Entries are converted from numeric text before they are compared.
				if (item is double && Math.Abs(lookupValue - (double)item) < double.Epsilon)
				{
					return (double)i;
				}
			}
			return ErrorValue2.NotAvailable;
		}
		int matchIndex = -1;
		Array values = (Array)lookupArray.GetValue(0);
		int count = values.Length;
		for (int index = 0; index < count; index++)
		{
			object item = values.GetValue(index);
			if (item == null)
			{
				continue;
			}
			item = FormulaHelper.ParseNumericText(item, evaluator.Context.adat().xip());
			if (!(item is double))
			{
				continue;
			}
			double current = (double)item;
			// On an equal value, the scan runs forward through consecutive equal entries. For
			// [1,3,3,5] with lookup 3 it returns 2.
			if (Math.Abs(lookupValue - current) < double.Epsilon)
			{
				if (index == count - 1)
				{
					return (double)index;
				}
				matchIndex = index;
				while (true)
				{
					index++;
					if (index == count)
					{
						return (double)matchIndex;
					}
					object next = values.GetValue(index);
					// A blank or non-numeric entry ends the run only once the match is in the
					// second half of the row; before that, scanning continues.
					if (next == null && matchIndex >= count / 2)
					{
						return (double)matchIndex;
					}
					next = FormulaHelper.ParseNumericText(next, evaluator.Context.adat().xip());
					if (next is double)
					{
						if (!(Math.Abs(lookupValue - (double)next) < double.Epsilon))
						{
							return (double)matchIndex;
						}
						matchIndex = index;
					}
					else if (matchIndex >= count / 2)
					{
						return (double)matchIndex;
					}
				}
			}
			// The last smaller entry seen is kept, even when larger ones come before it. For
			// [1,3,3,5] with lookup 4 the result is 2.
			if (current < lookupValue)
			{
				matchIndex = index;
			}
		}
		if (matchIndex == -1)
		{
			return ErrorValue2.NotAvailable;
		}
		return (double)matchIndex;
	}
}
