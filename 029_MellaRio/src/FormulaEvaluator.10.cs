/*
 * Evaluates weekday, date-offset, work-day, week-number, per-element, rounding and
 * multiple-rounding worksheet functions for one formula node against the cell being computed. Each
 * method evaluates its argument nodes through Evaluate, normalises them with CellValueHelpers, and
 * returns the first ErrorValue2 it meets, so errors pass up the formula tree unchanged. Dates
 * become DateTime through DateConverter using the workbook's 1904 date setting. Work days, week
 * numbers and per-element functions are handed to ResultFactory. A wrong argument count throws
 * RecordException carrying the worksheet name and cell address instead of returning an error
 * value.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Maps the date's weekday to a number whose scheme is set by the optional second argument,
	/// which defaults to 1.
	/// </summary>
	private object EvaluateWeekday(FormulaNode2 node, Cell3 cell)
	{
		if (node.GetArguments() == null || node.GetArguments().Count < 1 || node.GetArguments().Count > 2)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().GetWorksheet().GetName() + "" + cell.Address());
		}
		object value = Evaluate((FormulaNode2)node.GetArguments()[0], cell);
		value = CellValueHelpers.ConvertCellValue(Context, value, true);
		if (value is ErrorValue2)
		{
			return value;
		}
		DateTime date = DateConverter.ToDateTime((double)value, Context.BookModel().IsDate1904());
		// DayOfWeek gives 0 for Sunday through 6 for Saturday, and every branch below remaps that
		// base.
		int day = (int)date.DayOfWeek;
		int returnType = 1;
		if (node.GetArguments().Count > 1)
		{
			value = Evaluate((FormulaNode2)node.GetArguments()[1], cell);
			value = CellValueHelpers.ConvertCellValue(Context, value, true);
			if (value is ErrorValue2)
			{
				return value;
			}
			returnType = (int)ValueConverter2.ToDouble(value);
		}
		switch (returnType)
		{
			// Type 2 counts Monday as 1; Sunday, which is 0 here, becomes 7.
			case 2:
				if (day != 0)
				{
					return (double)day;
				}
				return 7d;

			case 3:
				// Type 3 counts Monday as 0, so Sunday drops to -1 and is returned as 6.
				day--;
				if (day >= 0)
				{
					return day;
				}
				return 6;

			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				// For types 11 to 16 the week starts on weekday returnType - 10, with Monday as 1.
				// For type 13 the code subtracts 2, so Wednesday (3) becomes 1 and Tuesday (2)
				// becomes 0, which wraps to 7.
				day -= returnType % 10 - 1;
				if (day <= 0)
				{
					day += 7;
				}
				return day;

			default:
				// Type 1 and any unlisted type give Sunday 1 through Saturday 7.
				return (double)(day + 1);
		}
	}

	/// <summary>
	/// Turns one argument into a DateTime. A null result is read as serial 0, so an empty argument
	/// yields the base date of the active date system rather than an error.
	/// </summary>
	private object EvaluateSingleDate(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate(node, cell);
		if (value == null)
		{
			return DateConverter.ToDateTime(0d, Context.BookModel().IsDate1904());
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		value = CellValueHelpers.ConvertCellValue(Context, value, false);
		if (value is ErrorValue2)
		{
			return value;
		}
		return DateConverter.ToDateTime((double)value, Context.BookModel().IsDate1904());
	}

	/// <summary>
	/// A null argument counts as 0, so callers get a number, an error or a converted value and
	/// never null.
	/// </summary>
	private object EvaluateOptionalArgument(FormulaNode2 node, Cell3 cell)
	{
		object value = Evaluate(node, cell);
		if (value == null)
		{
			return 0d;
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		return CellValueHelpers.ConvertCellValue(Context, value, false);
	}

	/// <summary>
	/// The start date is evaluated before functionName is checked, so an error in the start
	/// argument is returned even when no branch applies.
	/// </summary>
	private object EvaluateEdate(FormulaNode2 node, Cell3 cell, string functionName)
	{
		object start = EvaluateSingleDate((FormulaNode2)node.GetArguments()[0], cell);
		if (start is ErrorValue2)
		{
			return start;
		}
		DateTime startDate = (DateTime)start;
		if (functionName == null)
		{
			return null;
		}
		if (functionName == "")
		{
			object monthsValue = EvaluateOptionalArgument((FormulaNode2)node.GetArguments()[1], cell);
			if (monthsValue is ErrorValue2)
			{
				return monthsValue;
			}
			// The month count is truncated toward zero, so 1.9 adds one month. AddMonths clamps to
			// the month's last day, which turns 31 January plus 1 into the end of February.
			int months = (int)ValueConverter2.ToDouble(monthsValue);
			return startDate.AddMonths(months);
		}
		if (functionName == "")
		{
			object argument = EvaluateOptionalArgument((FormulaNode2)node.GetArguments()[1], cell);
			if (argument is ErrorValue2)
			{
				return argument;
			}
			// The day count is truncated the same way before it reaches ResultFactory.WorkDay.
			int days = (int)ValueConverter2.ToDouble(argument);
			DateTime[] holidays = null;
			// Holidays are optional; without a third argument WorkDay receives a null array.
			if (node.GetArguments().Count >= 3)
			{
				argument = Evaluate((FormulaNode2)node.GetArguments()[2], cell);
				argument = CellValueHelpers.ToDateArray(argument, cell, Context.BookModel().IsDate1904());
				if (argument is ErrorValue2)
				{
					return argument;
				}
				holidays = (DateTime[])argument;
			}
			return ResultFactory.WorkDay(startDate, days, holidays);
		}
		return null;
	}

	/// <summary>
	/// Both dates are evaluated and their errors returned before the node text decides whether a
	/// result is computed at all.
	/// </summary>
	private object EvaluateDateRange(FormulaNode2 node, Cell3 cell)
	{
		object start = EvaluateSingleDate((FormulaNode2)node.GetArguments()[0], cell);
		if (start is ErrorValue2)
		{
			return start;
		}
		object end = EvaluateSingleDate((FormulaNode2)node.GetArguments()[1], cell);
		if (end is ErrorValue2)
		{
			return end;
		}
		DateTime startDate = (DateTime)start;
		DateTime endDate = (DateTime)end;
		string functionName = node.GetText();
		if (functionName == null || !(functionName == ""))
		{
			return null;
		}
		DateTime[] holidays = null;
		if (node.GetArguments().Count >= 3)
		{
			object argument = Evaluate((FormulaNode2)node.GetArguments()[2], cell);
			argument = CellValueHelpers.ToDateArray(argument, cell, Context.BookModel().IsDate1904());
			if (argument is ErrorValue2)
			{
				return argument;
			}
			holidays = (DateTime[])argument;
		}
		// The 1904 flag goes to NetworkDays as well, since it receives DateTime values and not
		// serials.
		return ResultFactory.NetworkDays(startDate, endDate, holidays, Context.BookModel().IsDate1904());
	}

	/// <summary>
	/// Produces a week number through ResultFactory.WeekNumber from one date and an optional return
	/// type that defaults to 1, with the same argument conversion as EvaluateWeekday.
	/// </summary>
	private object EvaluateDateDifference(FormulaNode2 node, Cell3 cell)
	{
		if (node.GetArguments() == null || node.GetArguments().Count < 1 || node.GetArguments().Count > 2)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().GetWorksheet().GetName() + "" + cell.Address());
		}
		object value = Evaluate((FormulaNode2)node.GetArguments()[0], cell);
		value = CellValueHelpers.ConvertCellValue(Context, value, true);
		if (value is ErrorValue2)
		{
			return value;
		}
		DateTime date = DateConverter.ToDateTime((double)value, Context.BookModel().IsDate1904());
		int returnType = 1;
		if (node.GetArguments().Count > 1)
		{
			value = Evaluate((FormulaNode2)node.GetArguments()[1], cell);
			value = CellValueHelpers.ConvertCellValue(Context, value, true);
			if (value is ErrorValue2)
			{
				return value;
			}
			returnType = (int)ValueConverter2.ToDouble(value);
		}
		return ResultFactory.WeekNumber(date, returnType);
	}

	/// <summary>
	/// Applies the function chosen by functionId to each element of an array result, keeping its
	/// row and column shape, and to a plain value directly.
	/// </summary>
	private object ExpandArrayArguments(FormulaNode2 node, Cell3 cell, int functionId)
	{
		if (node.GetArguments() == null || node.GetArguments().Count != 1)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().GetWorksheet().GetName() + "" + cell.Address());
		}
		FormulaNode2 argumentNode = (FormulaNode2)node.GetArguments()[0];
		object value = Evaluate(argumentNode, cell);
		if (!(value is Array))
		{
			return ResultFactory.ApplyFunction(functionId, value, Context.BookModel());
		}
		Array rows = (Array)value;
		object item = rows.GetValue(0);
		object[][] result = new object[rows.Length][];
		// The width comes from the first row alone; a scalar or null first row gives every row one
		// column.
		int width = 1;
		if (item is Array)
		{
			width = ((Array)item).Length;
		}
		for (int row = 0; row < rows.Length; row++)
		{
			result[row] = new object[width];
			item = rows.GetValue(row);
			// A null row stays a row of null entries of the shared width.
			if (item == null)
			{
				continue;
			}
			if (item is Array)
			{
				Array columns = (Array)item;
				for (int column = 0; column < columns.Length; column++)
				{
					result[row][column] = ResultFactory.ApplyFunction(functionId, columns.GetValue(column), Context.BookModel());
				}
			}
			else
			{
				// A row that is not itself an array keeps its result in column 0.
				result[row][0] = ResultFactory.ApplyFunction(functionId, item, Context.BookModel());
			}
		}
		return result;
	}

	/// <summary>
	/// Rounds half away from zero to a number of decimals, which defaults to 2 and is also 2 when
	/// the second argument is null. It returns the result as a string formatted with the current
	/// culture's separators.
	/// </summary>
	private object EvaluateRoundNumber(FormulaNode2 node, Cell3 cell)
	{
		if (node.GetArguments() == null || node.GetArguments().Count < 1 || node.GetArguments().Count > 3)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().GetWorksheet().GetName() + "" + cell.Address());
		}
		FormulaNode2 argumentNode = (FormulaNode2)node.GetArguments()[0];
		object numberValue = Evaluate(argumentNode, cell);
		numberValue = CellValueHelpers.FormatCellText(numberValue, Context.BookModel().IsDate1904());
		if (numberValue is ErrorValue2)
		{
			return numberValue;
		}
		object argument;
		if (node.GetArguments().Count <= 1)
		{
			argument = 2d;
		}
		else
		{
			argumentNode = (FormulaNode2)node.GetArguments()[1];
			argument = Evaluate(argumentNode, cell);
			if (argument == null)
			{
				argument = 2d;
			}
			else
			{
				argument = CellValueHelpers.FormatCellText(argument, Context.BookModel().IsDate1904());
				if (argument is ErrorValue2)
				{
					return argument;
				}
			}
		}
		int decimals = (int)ValueConverter2.ToDouble(argument);
		double scale = Math.Pow(10d, (double)decimals);
		double number = (double)numberValue;
		double rounded;
		if (number > 0d)
		{
			// Shifting by 0.5 before the int cast rounds half away from zero. With 2 decimals,
			// 2.345 becomes 234.845, truncated to 234... more precisely 234.5 + 0.5 = 235, giving
			// 2.35. With -1 decimals, 1234 becomes 123.4 + 0.5, truncated to 123, giving 1230.
			rounded = (int)(number * scale + 0.5) / scale;
		}
		else
		{
			rounded = (int)(number * scale - 0.5) / scale;
		}
		// Only a bool true third argument turns grouping off. A null third argument makes the
		// whole result null, and any other value keeps grouping.
		bool noCommas = false;
		if (node.GetArguments().Count == 3)
		{
			argumentNode = (FormulaNode2)node.GetArguments()[2];
			argument = Evaluate(argumentNode, cell);
			if (argument == null)
			{
				return null;
			}
			if (argument is bool)
			{
				noCommas = (bool)argument;
			}
		}
		if (noCommas)
		{
			StringBuilder plainFormat = new StringBuilder("");
			// The decimal separator and one format segment per decimal place are added only for
			// positive decimals, so zero or negative decimals format an integer.
			if (decimals > 0)
			{
				plainFormat.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				for (int index = 0; index < decimals; index++)
				{
					plainFormat.Append("");
				}
			}
			return rounded.ToString(plainFormat.ToString());
		}
		StringBuilder groupedFormat = new StringBuilder("" + CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator + "");
		if (decimals > 0)
		{
			groupedFormat.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			for (int index = 0; index < decimals; index++)
			{
				groupedFormat.Append("");
			}
		}
		return rounded.ToString(groupedFormat.ToString());
	}

	/// <summary>
	/// Moves the number to a multiple of the second argument. A null number gives 0, a zero number
	/// is returned unchanged, and a null or zero multiple gives ErrorValue2.Null.
	/// </summary>
	private object EvaluateMultipleRounding(FormulaNode2 node, Cell3 cell)
	{
		if (node.GetArguments().Count != 2)
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, "" + cell.Workbook2().GetWorksheet().GetName() + "" + cell.Address());
		}
		FormulaNode2 numberNode = (FormulaNode2)node.GetArguments()[0];
		object numberValue = Evaluate(numberNode, cell);
		if (numberValue == null)
		{
			return 0d;
		}
		numberValue = CellValueHelpers.FormatCellText(numberValue, Context.BookModel().IsDate1904());
		if (numberValue is ErrorValue2)
		{
			return numberValue;
		}
		if ((double)numberValue == 0d)
		{
			return numberValue;
		}
		FormulaNode2 multipleNode = (FormulaNode2)node.GetArguments()[1];
		object multipleValue = Evaluate(multipleNode, cell);
		if (multipleValue == null)
		{
			return ErrorValue2.Null;
		}
		multipleValue = CellValueHelpers.FormatCellText(multipleValue, Context.BookModel().IsDate1904());
		if (multipleValue is ErrorValue2)
		{
			return multipleValue;
		}
		double number = (double)numberValue;
		double multiple = (double)multipleValue;
		if (number == 0d)
		{
			return 0;
		}
		if (multiple == 0d)
		{
			return ErrorValue2.Null;
		}
		// A positive number with a negative multiple gives ErrorValue2.Num; a negative number with
		// a positive multiple is allowed.
		if (number > 0d && multiple < 0d)
		{
			return ErrorValue2.Num;
		}
		// Lower and upper are the multiples on either side of the number, found from floor and
		// ceiling of the quotient.
		double quotient = number / multiple;
		double lower = Math.Floor(quotient) * multiple;
		double upper = Math.Ceiling(quotient) * multiple;
		// With matching signs the candidate nearer zero wins: 8 with multiple 3 gives 6 from the
		// pair 6 and 9. With opposite signs the farther one wins: -7 with 3 gives -9 from the pair
		// -9 and -6.
		if (number * multiple > 0d)
		{
			if (Math.Abs(lower) < Math.Abs(upper))
			{
				return lower;
			}
			return upper;
		}
		if (Math.Abs(lower) < Math.Abs(upper))
		{
			return upper;
		}
		return lower;
	}
}
