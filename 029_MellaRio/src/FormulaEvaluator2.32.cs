using System;

internal partial class HLookupFunction
{
	internal static object Evaluate(FormulaEvaluator3 evaluator, SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || (node.Children().Count != 4 && node.Children().Count != 3))
		{
			throw new FormulaException3(ErrorCode.arfu, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11) + context.GetCellName());
		}
		object lookupValue = evaluator.ahxo((SpreadsheetNode)node.Children()[0], context);
		if (lookupValue == null)
		{
			return ErrorValue3.NotAvailable;
		}
		SpreadsheetNode tableNode = (SpreadsheetNode)node.Children()[1];
		object rowValue = ValueConverter.lhl(evaluator.ahxo((SpreadsheetNode)node.Children()[2], context), evaluator.Context2.ahgo().abzi());
		if (!(rowValue is double))
		{
			return ErrorValue3.Value;
		}
		int rowIndex = (int)NumberConverter.aown(rowValue) - 1;
		if (rowIndex < 0)
		{
			return ErrorValue3.Value;
		}
		object table = evaluator.ahxo(tableNode, context);
		if (table == null)
		{
			return null;
		}
		if (table is ErrorValue3)
		{
			return table;
		}
		CellAnchor range = default(CellAnchor);
		bool isRange = false;
		if (table is CellAnchor)
		{
			range = (CellAnchor)table;
			table = evaluator.BuildResultGrid(node, evaluator.Context2.ahgx().few(range.SheetIndex), context, range.Range.afra, range.Range.afra, range.Range.afrc, range.Range.afrd);
			isRange = true;
			if (rowIndex > range.Range.afrb - range.Range.afra)
			{
				return ErrorValue3.Reference;
			}
		}
		if (!(table is Array))
		{
			return ErrorValue3.Reference;
		}
		bool approximate = true;
		if (node.Children().Count == 4)
		{
			object matchType = evaluator.ahxo((SpreadsheetNode)node.Children()[3], context);
			if (matchType is ErrorValue3)
			{
				return matchType;
			}
			TypeCode typeCode = Type.GetTypeCode(matchType.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				approximate = (bool)matchType;
			}
			else
			{
				switch (typeCode)
				{
					case TypeCode.Double:
						if ((double)matchType == 0d)
						{
							approximate = false;
						}
						break;
					case TypeCode.DateTime:
						if (DateConverter.anfe((DateTime)matchType, evaluator.Context2.ahgo().abzi()) == 0d)
						{
							approximate = false;
						}
						break;
					case TypeCode.String:
						return ErrorValue3.Value;
				}
			}
		}
		object match = Match(evaluator, lookupValue, table, approximate);
		if (!(match is double))
		{
			return match;
		}
		int columnIndex = (int)NumberConverter.aown(match);
		if (isRange)
		{
			EvaluationContext2 cell = evaluator.Context2.ahgx().few(range.SheetIndex).ardu().xkk(range.Range.afra + rowIndex, range.Range.afrc + columnIndex);
			if (cell == null)
			{
				return null;
			}
			return evaluator.ResolveValue(cell);
		}
		Array rows = (Array)table;
		if (rowIndex >= rows.Length)
		{
			return ErrorValue3.Reference;
		}
		Array row = (Array)rows.GetValue(rowIndex);
		return row.GetValue(columnIndex);
	}

	private static object Match(FormulaEvaluator3 evaluator, object value, object table, bool approximate)
	{
		int found = -1;
		if (value is ErrorValue3)
		{
			return value;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			bool flag = (bool)value;
			Array row = (Array)((Array)table).GetValue(0);
			for (int index = 0; index < row.Length; index++)
			{
				object cell = row.GetValue(index);
				if (cell is bool && flag == (bool)cell)
				{
					return (double)index;
				}
			}
			return ErrorValue3.NotAvailable;
		}
		switch (typeCode)
		{
			case TypeCode.Double:
				return Match(evaluator, (double)value, (Array)table, approximate);
			case TypeCode.DateTime:
				double serial = DateConverter.anfe((DateTime)value, evaluator.Context2.ahgo().abzi());
				return Match(evaluator, serial, (Array)table, approximate);
			case TypeCode.String:
				break;
			default:
				return ErrorValue3.Value;
		}
		string text = ((string)value).ToUpper();
		Array values = (Array)((Array)table).GetValue(0);
		for (int index = 0; index < values.Length; index++)
		{
			object cell = values.GetValue(index);
			if (cell == null)
			{
				continue;
			}
			string cellText = cell.ToString().ToUpper();
			if (cellText == text)
			{
				return (double)index;
			}
			if (approximate && text.IndexOf(cellText) != -1)
			{
				found = index;
			}
		}
		if (!approximate || found == -1)
		{
			return ErrorValue3.NotAvailable;
		}
		return (double)found;
	}

	private static object Match(FormulaEvaluator3 evaluator, double value, Array table, bool approximate)
	{
		if (!approximate)
		{
			Array row = (Array)table.GetValue(0);
			for (int index = 0; index < row.Length; index++)
			{
				object cell = row.GetValue(index);
				if (cell == null)
				{
					continue;
				}
				cell = ValueConverter.lhl(cell, evaluator.Context2.ahgo().abzi());
				if (cell is double && Math.Abs(value - (double)cell) < double.Epsilon)
				{
					return (double)index;
				}
			}
			return ErrorValue3.NotAvailable;
		}
		int found = -1;
		Array values = (Array)table.GetValue(0);
		int count = values.Length;
		for (int index = 0; index < count; index++)
		{
			object cell = values.GetValue(index);
			if (cell == null)
			{
				continue;
			}
			cell = ValueConverter.lhl(cell, evaluator.Context2.ahgo().abzi());
			if (!(cell is double))
			{
				continue;
			}
			double number = (double)cell;
			if (Math.Abs(value - number) < double.Epsilon)
			{
				if (index == count - 1)
				{
					return (double)index;
				}
				found = index;
				for (index++; index != count; index++)
				{
					object next = values.GetValue(index);
					if (next == null && found >= count / 2)
					{
						return (double)found;
					}
					next = ValueConverter.lhl(next, evaluator.Context2.ahgo().abzi());
					if (!(next is double) || !(Math.Abs(value - (double)next) < double.Epsilon))
					{
						return (double)found;
					}
					found = index;
				}
				return (double)found;
			}
			if (number < value)
			{
				found = index;
			}
		}
		if (found == -1)
		{
			return ErrorValue3.NotAvailable;
		}
		return (double)found;
	}
}
