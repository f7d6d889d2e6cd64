/*
 * Formula functions for date fractions, date and time parts, workday and month arithmetic,
 * element-wise array mapping and rounded number text. Each method validates its argument count,
 * evaluates child nodes through ahxo and converts the results with ValueConverter. The first error
 * value met is returned as the result, while a wrong argument count throws FormulaException3. Date
 * work goes through serial numbers and DateTime values built by DateConverter.anfe, with
 * Context2.ahgo().abzi() passed to every conversion. EvaluateEdate and EvaluateWorkdays rely on
 * EvaluateNumericArg and EvaluateOptionalNumber to turn blank arguments into serial 0 or the
 * number 0.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Takes two or three arguments: a start date, an end date and an optional basis from 0 to 4
	/// that picks the day-count rule; any other basis gives ErrorValue3.Num.
	/// </summary>
	private object EvaluateYearFrac(SpreadsheetNode node, EvaluationContext2 context)
	{
		// Argument-count faults throw rather than return an error value, so they stop the whole
		// evaluation instead of flowing into the cell.
		if (node.Children() == null)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "TKrRM" + context.GetCell().GetWorksheet().GetName() + "TKrRM" + context.GetCellName());
		}
		if (node.Children().Count < 2)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "TKrRM" + context.GetCell().GetWorksheet().GetName() + "TKrRM" + context.GetCellName());
		}
		if (node.Children().Count > 3)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "TKrRM" + context.GetCell().GetWorksheet().GetName() + "TKrRM" + context.GetCellName());
		}
		SpreadsheetNode startNode = (SpreadsheetNode)node.Children()[0];
		// Anything lhn returns that is not a double, such as an error value, is returned
		// unchanged; the start is checked before the end, so its error wins when both fail.
		object startValue = ValueConverter.lhn(ahxo(startNode, context), Context2.ahgo().abzi(), Context2.ahgo().acaq());
		if (!(startValue is double))
		{
			return startValue;
		}
		// Flooring drops the time of day, so a serial of 100.75 counts as day 100.
		double startDate = System.Math.Floor((double)startValue);
		SpreadsheetNode endNode = (SpreadsheetNode)node.Children()[1];
		object endValue = ValueConverter.lhn(ahxo(endNode, context), Context2.ahgo().abzi(), Context2.ahgo().acaq());
		if (!(endValue is double))
		{
			return endValue;
		}
		double endDate = System.Math.Floor((double)endValue);
		// Without a third argument the basis stays 0.
		int basis = 0;
		if (node.Children().Count == 3)
		{
			SpreadsheetNode basisNode = (SpreadsheetNode)node.Children()[2];
			object basisValue = ValueConverter.lhl(ahxo(basisNode, context), Context2.ahgo().abzi());
			if (!(basisValue is double))
			{
				return basisValue;
			}
			basis = (int)NumberConverter.aown(basisValue);
		}
		switch (basis)
		{
		// For bases 0, 1 and 4 the two dates are swapped when needed so the earlier one goes
		// first, which keeps the fraction non-negative; equal dates give 0.0.
		case 0:
			if (startDate < endDate)
			{
				return DateBuilder.afmt(startDate, endDate, false, Context2.ahgo().abzi()) / 360.0;
			}
			if (startDate > endDate)
			{
				return DateBuilder.afmt(endDate, startDate, false, Context2.ahgo().abzi()) / 360.0;
			}
			return 0.0;
		case 1:
			if (startDate < endDate)
			{
				// Basis 1 divides the actual number of days between the dates by the value afmt
				// derives from the same two dates.
				return (endDate - startDate) / DateBuilder.afmt(startDate, endDate, Context2.ahgo().abzi());
			}
			if (startDate > endDate)
			{
				return (startDate - endDate) / DateBuilder.afmt(endDate, startDate, Context2.ahgo().abzi());
			}
			return 0.0;
		case 2:
			// Bases 2 and 3 use the plain day difference: days 100 and 280 give 180 / 360 = 0.5
			// for basis 2, and days 100 and 465 give 365 / 365 = 1.0 for basis 3.
			return System.Math.Abs(startDate - endDate) / 360.0;
		case 3:
			return System.Math.Abs(startDate - endDate) / 365.0;
		case 4:
			if (startDate < endDate)
			{
				// Basis 4 calls the same afmt overload as basis 0, but with true as its third
				// argument.
				return DateBuilder.afmt(startDate, endDate, true, Context2.ahgo().abzi()) / 360.0;
			}
			if (startDate > endDate)
			{
				return DateBuilder.afmt(endDate, startDate, true, Context2.ahgo().abzi()) / 360.0;
			}
			return 0.0;
		default:
			return ErrorValue3.Num;
		}
	}

	/// <summary>
	/// Takes one value or array and an optional type (default 1), and maps each date through
	/// ResultBuilder.akmo with that type.
	/// </summary>
	private object EvaluateTimeArray(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "ATTUP" + context.GetCell().GetWorksheet().GetName() + "ATTUP" + context.GetCellName());
		}
		if (node.Children().Count < 1)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "ATTUP" + context.GetCell().GetWorksheet().GetName() + "ATTUP" + context.GetCellName());
		}
		if (node.Children().Count > 2)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "ATTUP" + context.GetCell().GetWorksheet().GetName() + "ATTUP" + context.GetCellName());
		}
		int type = 1;
		if (node.Children().Count > 1)
		{
			object typeValue = ahxo((SpreadsheetNode)node.Children()[1], context);
			typeValue = ValueConverter.lhl(Context2, typeValue, true);
			if (typeValue is ErrorValue3)
			{
				return typeValue;
			}
			type = (int)NumberConverter.aown(typeValue);
		}
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		// Array input yields a jagged array whose width comes from the first row; null rows stay
		// as rows of nulls, and the first element that converts to an error replaces the whole
		// result.
		if (value is System.Array)
		{
			System.Array rows = (System.Array)value;
			object[][] result = new object[rows.Length][];
			System.Array row = (System.Array)rows.GetValue(0);
			int columnCount = row.Length;
			for (int i = 0; i < rows.Length; i++)
			{
				result[i] = new object[columnCount];
				row = (System.Array)rows.GetValue(i);
				if (row == null)
				{
					continue;
				}
				for (int j = 0; j < row.Length; j++)
				{
					object cell = row.GetValue(j);
					cell = ValueConverter.lhl(Context2, cell, true);
					if (cell is ErrorValue3)
					{
						return cell;
					}
					DateTime cellDate = DateConverter.anfe((double)cell, Context2.ahgo().abzi());
					result[i][j] = ResultBuilder.akmo(type, cellDate);
				}
			}
			return result;
		}
		// Single values take this path, which adjusts the serial before conversion.
		value = ValueConverter.lhl(Context2, value, true);
		if (value is ErrorValue3)
		{
			return value;
		}
		double serial = (double)value;
		// Serials below 60 are lowered by one before conversion, so 59 is converted as 58.
		if (serial < 60.0)
		{
			serial--;
		}
		DateTime dateTime = DateConverter.anfe(serial, Context2.ahgo().abzi());
		return ResultBuilder.akmo(type, dateTime);
	}

	/// <summary>
	/// Evaluates a node into a DateTime: a blank (null) value becomes the date for serial 0, and
	/// errors from evaluation or conversion are returned as they are.
	/// </summary>
	private object EvaluateNumericArg(SpreadsheetNode node, EvaluationContext2 context)
	{
		object value = ahxo(node, context);
		if (value == null)
		{
			return DateConverter.anfe(0.0, Context2.ahgo().abzi());
		}
		if (value is ErrorValue3)
		{
			return value;
		}
		value = ValueConverter.lhl(Context2, value, false);
		if (value is ErrorValue3)
		{
			return value;
		}
		return DateConverter.anfe((double)value, Context2.ahgo().abzi());
	}

	/// <summary>
	/// A blank argument counts as the number 0.0; other non-error values go through lhl, and errors
	/// are passed back unchanged.
	/// </summary>
	private object EvaluateOptionalNumber(SpreadsheetNode node, EvaluationContext2 context)
	{
		object value = ahxo(node, context);
		if (value == null)
		{
			return 0.0;
		}
		if (!(value is ErrorValue3))
		{
			return ValueConverter.lhl(Context2, value, false);
		}
		return value;
	}

	/// <summary>
	/// The start date is evaluated before functionName is checked, so an error in the first
	/// argument is returned even when functionName is null.
	/// </summary>
	private object EvaluateEdate(SpreadsheetNode node, EvaluationContext2 context, string functionName)
	{
		object startValue = EvaluateNumericArg((SpreadsheetNode)node.Children()[0], context);
		if (startValue is ErrorValue3)
		{
			return startValue;
		}
		DateTime startDate = (DateTime)startValue;
		object value = null;
		if (functionName == null)
		{
			return null;
		}
		if (functionName == "")
		{
			value = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[1], context);
			if (value is ErrorValue3)
			{
				return value;
			}
			// DateTime.AddMonths keeps the day of month but clamps it to the end of a shorter
			// month, so 31 January plus one month gives the last day of February.
			int months = (int)NumberConverter.aown(value);
			return startDate.AddMonths(months);
		}
		if (functionName == "")
		{
			value = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[1], context);
			if (value is ErrorValue3)
			{
				return value;
			}
			int days = (int)NumberConverter.aown(value);
			DateTime[] holidays = null;
			if (node.Children().Count >= 3)
			{
				value = ahxo((SpreadsheetNode)node.Children()[2], context);
				value = ValueConverter.lhn(value, context, Context2.ahgo().abzi());
				if (value is ErrorValue3)
				{
					return value;
				}
				holidays = (DateTime[])value;
			}
			return ResultBuilder.akmo(startDate, days, holidays);
		}
		return null;
	}

	/// <summary>
	/// Reads a start and an end date, evaluated in that order so the first error wins, plus an
	/// optional third argument converted into an array of holiday dates.
	/// </summary>
	private object EvaluateWorkdays(SpreadsheetNode node, EvaluationContext2 context)
	{
		object startValue = EvaluateNumericArg((SpreadsheetNode)node.Children()[0], context);
		if (startValue is ErrorValue3)
		{
			return startValue;
		}
		object endValue = EvaluateNumericArg((SpreadsheetNode)node.Children()[1], context);
		if (endValue is ErrorValue3)
		{
			return endValue;
		}
		DateTime startDate = (DateTime)startValue;
		DateTime endDate = (DateTime)endValue;
		switch (node.Label())
		{
		case "":
			break;
		default:
			return null;
		}
		DateTime[] holidays = null;
		if (node.Children().Count >= 3)
		{
			object holidaysValue = ahxo((SpreadsheetNode)node.Children()[2], context);
			holidaysValue = ValueConverter.lhn(holidaysValue, context, Context2.ahgo().abzi());
			if (holidaysValue is ErrorValue3)
			{
				return holidaysValue;
			}
			holidays = (DateTime[])holidaysValue;
		}
		// The result comes from ResultBuilder.akmo with both dates, the holidays (null when
		// absent) and Context2.ahgo().abzi().
		return ResultBuilder.akmo(startDate, endDate, holidays, Context2.ahgo().abzi());
	}

	/// <summary>
	/// Takes one date argument and an optional integer type (default 1) and returns
	/// ResultBuilder.akmq for that DateTime; no second date is read.
	/// </summary>
	private object EvaluateDateDifference(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "HJOJQ" + context.GetCell().GetWorksheet().GetName() + "HJOJQ" + context.GetCellName());
		}
		if (node.Children().Count < 1)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "HJOJQ" + context.GetCell().GetWorksheet().GetName() + "HJOJQ" + context.GetCellName());
		}
		if (node.Children().Count > 2)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "HJOJQ" + context.GetCell().GetWorksheet().GetName() + "HJOJQ" + context.GetCellName());
		}
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		value = ValueConverter.lhl(Context2, value, true);
		if (value is ErrorValue3)
		{
			return value;
		}
		DateTime dateTime = DateConverter.anfe((double)value, Context2.ahgo().abzi());
		int returnType = 1;
		if (node.Children().Count > 1)
		{
			value = ahxo((SpreadsheetNode)node.Children()[1], context);
			value = ValueConverter.lhl(Context2, value, true);
			if (value is ErrorValue3)
			{
				return value;
			}
			returnType = (int)NumberConverter.aown(value);
		}
		return ResultBuilder.akmq(dateTime, returnType);
	}

	/// <summary>
	/// Applies ResultBuilder.akmo with functionId to a single value, or to each element of an array
	/// while keeping its shape.
	/// </summary>
	private object EvaluateArrayElements(SpreadsheetNode node, EvaluationContext2 context, int functionId)
	{
		if (node.Children() == null)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "<h<Я" + context.GetCell().GetWorksheet().GetName() + "<h<Я" + context.GetCellName());
		}
		if (node.Children().Count != 1)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "<h<Я" + context.GetCell().GetWorksheet().GetName() + "<h<Я" + context.GetCellName());
		}
		SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
		object value = ahxo(argumentNode, context);
		if (!(value is System.Array))
		{
			return ResultBuilder.akmo(functionId, value, Context2.ahgo());
		}
		System.Array rows = (System.Array)value;
		object row = rows.GetValue(0);
		object[][] result = new object[rows.Length][];
		// A first row that is a scalar rather than an array makes the result one column wide, and
		// any scalar row is stored in column 0.
		int columnCount = 1;
		if (row is System.Array)
		{
			System.Array firstRow = (System.Array)row;
			columnCount = firstRow.Length;
		}
		for (int i = 0; i < rows.Length; i++)
		{
			result[i] = new object[columnCount];
			row = rows.GetValue(i);
			if (row == null)
			{
				continue;
			}
			if (row is System.Array)
			{
				System.Array cells = (System.Array)row;
				for (int j = 0; j < cells.Length; j++)
				{
					// Elements are passed to akmo as they are, error values included, so one bad
					// element does not replace the whole array.
					result[i][j] = ResultBuilder.akmo(functionId, cells.GetValue(j), Context2.ahgo());
				}
			}
			else
			{
				result[i][0] = ResultBuilder.akmo(functionId, row, Context2.ahgo());
			}
		}
		return result;
	}

	/// <summary>
	/// Takes a number, an optional decimal count (default 2) and an optional no-commas flag, and
	/// returns the rounded number as text.
	/// </summary>
	private object EvaluateFormattedNumber(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "f虃\ue08e" + context.GetCell().GetWorksheet().GetName() + "f虃\ue08e" + context.GetCellName());
		}
		if (node.Children().Count < 1)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "f虃\ue08e" + context.GetCell().GetWorksheet().GetName() + "f虃\ue08e" + context.GetCellName());
		}
		if (node.Children().Count > 3)
		{
			throw new FormulaException3(ErrorCode.WrongArgumentCount, "f虃\ue08e" + context.GetCell().GetWorksheet().GetName() + "f虃\ue08e" + context.GetCellName());
		}
		SpreadsheetNode numberNode = (SpreadsheetNode)node.Children()[0];
		object value = ahxo(numberNode, context);
		value = ValueConverter.lhl(value, Context2.ahgo().abzi());
		if (value is ErrorValue3)
		{
			return value;
		}
		object decimalsValue;
		if (node.Children().Count <= 1)
		{
			decimalsValue = 2.0;
		}
		else
		{
			SpreadsheetNode decimalsNode = (SpreadsheetNode)node.Children()[1];
			decimalsValue = ahxo(decimalsNode, context);
			// A blank decimals argument falls back to 2, the same as when it is missing.
			if (decimalsValue == null)
			{
				decimalsValue = 2.0;
			}
			else
			{
				decimalsValue = ValueConverter.lhl(decimalsValue, Context2.ahgo().abzi());
				if (decimalsValue is ErrorValue3)
				{
					return decimalsValue;
				}
			}
		}
		int decimals = (int)NumberConverter.aown(decimalsValue);
		double factor = System.Math.Pow(10.0, (double)decimals);
		double number = (double)value;
		double rounded;
		// Rounding is half away from zero: with one decimal, 1.25 becomes 12.5 + 0.5 = 13, which
		// gives 1.3, and -1.25 becomes -12.5 - 0.5 = -13, which gives -1.3.
		if (number > 0.0)
		{
			rounded = System.Math.Truncate(number * factor + 0.5) / factor;
		}
		else
		{
			rounded = System.Math.Truncate(number * factor - 0.5) / factor;
		}
		bool noCommas = false;
		if (node.Children().Count == 3)
		{
			SpreadsheetNode noCommasNode = (SpreadsheetNode)node.Children()[2];
			object noCommasValue = ahxo(noCommasNode, context);
			// A blank third argument makes the whole result null, not just the flag; non-boolean
			// values leave grouping on.
			if (noCommasValue == null)
			{
				return null;
			}
			if (noCommasValue is bool)
			{
				noCommas = (bool)noCommasValue;
			}
		}
		if (noCommas)
		{
			// With no grouping, the default ToString of the current culture is used, so the
			// decimal count does not pad trailing zeros.
			return rounded.ToString();
		}
		// The custom pattern is built from the current culture; with two decimals under en-US it
		// is "#,##0.00", so 1234.5 is written as "1,234.50".
		StringBuilder stringBuilder = new StringBuilder("#" + NumberFormatInfo.CurrentInfo.NumberGroupSeparator + "##0");
		if (decimals > 0)
		{
			stringBuilder.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			for (int i = 0; i < decimals; i++)
			{
				stringBuilder.Append("0");
			}
		}
		return rounded.ToString(stringBuilder.ToString());
	}
}
