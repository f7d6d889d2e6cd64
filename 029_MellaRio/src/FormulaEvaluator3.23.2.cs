/*
 * These methods evaluate particular function-call nodes of a formula tree against the cell A_1.
 * Each one evaluates child nodes through Evaluate and returns the first ErrorValue2 it meets. Most
 * then convert numbers using the book model's xga() setting, check their ranges, and hand the
 * resulting doubles to a static helper. Children are read in index order, and a failing range
 * check stops the method before any later child is evaluated.
 */
using System;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Children are read in pairs. The even child is kept as a value. The odd child is evaluated,
	/// flattened to text, and split by ValueComparer.argh into a name (parts[0]) and an extra
	/// (parts[1]). values[0] also goes to pcm as the leading argument, with 2 as the final
	/// argument.
	/// </summary>
	private object EvaluateCallWithNamedArgs(FormulaNode2 A_0, Cell3 A_1)
	{
		int offset = 0;
		// Integer division drops a trailing unpaired child. For example, 5 children give count 2,
		// so children 0 to 3 are read and child 4 is not.
		int count = A_0.pdj().Count / 2;
		object[] values = new object[count];
		string[] names = new string[count];
		object[] extras = new object[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = Evaluate((FormulaNode2)A_0.pdj()[index * 2 + offset], A_1);
			object result = Evaluate((FormulaNode2)A_0.pdj()[index * 2 + offset + 1], A_1);
			result = CellValueHelpers.ToStringFromArray(result);
			// Only the text half of a pair is checked for an error here. Errors in the value half
			// are stored in values and passed on.
			if (result is ErrorValue2)
			{
				return result;
			}
			object[] parts = ValueComparer.argh((string)result);
			names[index] = (string)parts[0];
			extras[index] = parts[1];
		}
		return ArrayResultBuilder.pcm(A_0, this, Context2.acym(), A_1, values[0], values, names, extras, 2);
	}

	/// <summary>
	/// Child 0 is evaluated and error-checked on its own before any pair. The pairs then start at
	/// index 1, so with 5 children count is 2 and the pairs are (1,2) and (3,4).
	/// </summary>
	private object EvaluateCallWithLeadingArg(FormulaNode2 A_0, Cell3 A_1)
	{
		object first = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (first is ErrorValue2)
		{
			return first;
		}
		int offset = 1;
		int count = (A_0.pdj().Count - 1) / 2;
		object[] values = new object[count];
		string[] names = new string[count];
		object[] extras = new object[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = Evaluate((FormulaNode2)A_0.pdj()[index * 2 + offset], A_1);
			object result = Evaluate((FormulaNode2)A_0.pdj()[index * 2 + offset + 1], A_1);
			result = CellValueHelpers.ToStringFromArray(result);
			if (result is ErrorValue2)
			{
				return result;
			}
			object[] parts = ValueComparer.argh((string)result);
			names[index] = (string)parts[0];
			extras[index] = parts[1];
		}
		return ArrayResultBuilder.pcm(A_0, this, Context2.acym(), A_1, first, values, names, extras, 1);
	}

	/// <summary>
	/// Requires exactly one child, else it throws. A null result gives true, and a boolean is
	/// negated. A double or a converted DateTime gives true only when it equals 0.0, so 3.5 gives
	/// false. Any other type, such as a string, gives ErrorValue2.Value.
	/// </summary>
	private object EvaluateTypeCoercion(FormulaNode2 A_0, Cell3 A_1)
	{
		if (A_0.pdj() == null || A_0.pdj().Count != 1)
		{
			throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + A_1.Workbook2().aead().jsx() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + A_1.Address());
		}
		object result = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (result == null)
		{
			return true;
		}
		if (result is ErrorValue2)
		{
			return result;
		}
		TypeCode typeCode = Type.GetTypeCode(result.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return !(bool)result;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return (double)result == 0.0;
		case TypeCode.DateTime:
			return DateConverter.asia((DateTime)result, Context2.BookModel().xga()) == 0.0;
		default:
			return ErrorValue2.Value;
		}
	}

	/// <summary>
	/// A non-double returned by FormatCellText, including an error, is passed back unchanged. The
	/// first value must lie in [0,1] and the third must be non-negative; the second is
	/// unrestricted.
	/// </summary>
	private object EvaluateThreeDoubleCall(FormulaNode2 A_0, Cell3 A_1)
	{
		object result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[0], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double a = (double)result;
		// When this check fails, the second and third children are never evaluated.
		if (a < 0.0 || a > 1.0)
		{
			return ErrorValue2.Number;
		}
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[1], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double b = (double)result;
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[2], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double c = (double)result;
		if (c < 0.0)
		{
			return ErrorValue2.Number;
		}
		return ArrayFunction.rsv(a, b, c);
	}

	/// <summary>
	/// The first value must be at least 0 and the second strictly positive. The third is read only
	/// as a flag.
	/// </summary>
	private object EvaluateDoubleCallWithFlag(FormulaNode2 A_0, Cell3 A_1)
	{
		object result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[0], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double a = (double)result;
		if (a < 0.0)
		{
			return ErrorValue2.Number;
		}
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[1], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double b = (double)result;
		if (b <= 0.0)
		{
			return ErrorValue2.Number;
		}
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[2], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		// Any nonzero value counts as true, so 0.5 sets the flag.
		bool state = (double)result != 0.0;
		// The cast truncates toward zero, so 2.9 is passed as 2.
		return ValueComparer2.pdp((int)a, b, state);
	}

	/// <summary>
	/// Only the third value is range-checked. The fourth is reduced to a flag, true when nonzero.
	/// </summary>
	private object EvaluateFourArgDoubleCall(FormulaNode2 A_0, Cell3 A_1)
	{
		object result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[0], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double a = (double)result;
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[1], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double a2 = (double)result;
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[2], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double b = (double)result;
		if (b < 0.0)
		{
			return ErrorValue2.Number;
		}
		result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[3], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		bool state = (double)result != 0.0;
		return ArrayFunction.rsw(a, a2, b, state);
	}

	/// <summary>
	/// Converts one argument and passes it to rsx. A non-double result, such as an error, is
	/// returned as it is.
	/// </summary>
	private object EvaluateSingleDoubleCall(FormulaNode2 A_0, Cell3 A_1)
	{
		object result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[0], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double a = (double)result;
		return ArrayFunction.rsx(a);
	}

	/// <summary>
	/// Same shape as EvaluateSingleDoubleCall, but the value goes to rsu.
	/// </summary>
	private object EvaluateSingleDoubleAltCall(FormulaNode2 A_0, Cell3 A_1)
	{
		object result = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)A_0.pdj()[0], A_1), Context2.BookModel().xga());
		if (!(result is double))
		{
			return result;
		}
		double a = (double)result;
		return ArrayFunction.rsu(a);
	}

	/// <summary>
	/// Child 0 is the rate. Each later value is divided by (1+rate)^period, where period starts at
	/// 1. For example, with rate 0.1 and values 110 and 121, the total is 100 + 100 = 200.
	/// </summary>
	private object EvaluateNetPresentValue(FormulaNode2 A_0, Cell3 A_1)
	{
		double total = 0.0;
		object result = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		result = CellValueHelpers.FormatCellText(result, Context2.BookModel().xga());
		if (result is ErrorValue2)
		{
			return result;
		}
		double rate = (double)result;
		// Rejects any rate at or below -1, where 1+rate is zero or negative.
		if (rate + 1.0 < double.Epsilon)
		{
			return ErrorValue2.DivisionByZero;
		}
		// period advances only when a value is actually added, so skipped items do not count as
		// periods.
		int period = 1;
		for (int index = 1; index < A_0.pdj().Count; index++)
		{
			FormulaNode2 node = (FormulaNode2)A_0.pdj()[index];
			result = Evaluate(node, A_1);
			// Empty arguments are skipped without using up a period.
			if (result == null)
			{
				continue;
			}
			if (result is ErrorValue2)
			{
				return result;
			}
			double value;
			TypeCode typeCode = Type.GetTypeCode(result.GetType());
			switch (typeCode)
			{
			// Arrays are walked as rows of rows. Inside them, only doubles and DateTimes are
			// summed, and any other element type is skipped silently. An error element stops the
			// sum.
			case TypeCode.Object:
			{
				if (!(result is Array))
				{
					break;
				}
				Array rows = (Array)result;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					Array row = (Array)rows.GetValue(rowIndex);
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						object item = row.GetValue(columnIndex);
						if (item == null)
						{
							continue;
						}
						if (item is ErrorValue2)
						{
							return item;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case TypeCode.Double:
							value = (double)item;
							total += value / Math.Pow(1.0 + rate, (double)period);
							period++;
							break;
						case TypeCode.DateTime:
							value = DateConverter.asia((DateTime)item, Context2.BookModel().xga());
							total += value / Math.Pow(1.0 + rate, (double)period);
							period++;
							break;
						}
					}
				}
				break;
			}
			case TypeCode.DBNull:
				break;
			// A boolean given directly counts as 1 or 0, unlike booleans inside arrays, which are
			// skipped.
			case TypeCode.Boolean:
				value = (bool)result ? 1.0 : 0.0;
				total += value / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case TypeCode.Double:
				value = (double)result;
				total += value / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case TypeCode.DateTime:
				value = DateConverter.asia((DateTime)result, Context2.BookModel().xga());
				total += value / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			// A string must first pass TextHelper.ayjt. It is then parsed with double.Parse under
			// the current culture, and a parse exception becomes ErrorValue2.Value.
			case TypeCode.String:
				if (!TextHelper.ayjt((string)result))
				{
					return ErrorValue2.Value;
				}
				try
				{
					value = double.Parse((string)result);
					total += value / Math.Pow(1.0 + rate, (double)period);
					period++;
				}
				catch
				{
					return ErrorValue2.Value;
				}
				break;
			}
		}
		return total;
	}

	/// <summary>
	/// Children fill array slots by position. Null results, and types other than double or string
	/// such as booleans, leave their slot at 0.0. A string gives ErrorValue2.Value.
	/// </summary>
	private object EvaluateFiveDoubleCall(FormulaNode2 A_0, Cell3 A_1)
	{
		double[] array = new double[5];
		for (int num = 0; num < A_0.pdj().Count; num++)
		{
			FormulaNode2 node = (FormulaNode2)A_0.pdj()[num];
			object result = Evaluate(node, A_1);
			if (result == null)
			{
				continue;
			}
			if (result is ErrorValue2)
			{
				return result;
			}
			TypeCode typeCode = Type.GetTypeCode(result.GetType());
			if (typeCode == TypeCode.Double)
			{
				array[num] = (double)result;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue2.Value;
			}
		}
		return FinancialFunctions.iic(array[0], array[1], array[2], array[3], array[4]);
	}

	private object EvaluateGuardedFiveDoubleCall(FormulaNode2 A_0, Cell3 A_1)
	{
		double[] array = new double[5];
		for (int num = 0; num < A_0.pdj().Count; num++)
		{
			FormulaNode2 node = (FormulaNode2)A_0.pdj()[num];
			object result = Evaluate(node, A_1);
			if (result == null)
			{
				continue;
			}
			if (result is ErrorValue2)
			{
				return result;
			}
			TypeCode typeCode = Type.GetTypeCode(result.GetType());
			if (typeCode == TypeCode.Double)
			{
				array[num] = (double)result;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue2.Value;
			}
		}
		// When both of the first two values are zero, this returns DivisionByZero before iie is
		// called.
		if (array[0] == 0.0 && array[1] == 0.0)
		{
			return ErrorValue2.DivisionByZero;
		}
		return FinancialFunctions.iie(array[0], array[1], array[2], array[3], array[4]);
	}

	/// <summary>
	/// Gathers up to five values the same way as EvaluateFiveDoubleCall, with no extra guard, and
	/// passes them to ihx.
	/// </summary>
	private object EvaluateFiveDoubleAltCall(FormulaNode2 A_0, Cell3 A_1)
	{
		double[] array = new double[5];
		for (int num = 0; num < A_0.pdj().Count; num++)
		{
			FormulaNode2 node = (FormulaNode2)A_0.pdj()[num];
			object result = Evaluate(node, A_1);
			if (result == null)
			{
				continue;
			}
			if (result is ErrorValue2)
			{
				return result;
			}
			TypeCode typeCode = Type.GetTypeCode(result.GetType());
			if (typeCode == TypeCode.Double)
			{
				array[num] = (double)result;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue2.Value;
			}
		}
		return FinancialFunctions.ihx(array[0], array[1], array[2], array[3], array[4]);
	}
}
