/*
 * Evaluates date and number spreadsheet functions for a parsed formula node. Each method evaluates
 * the node's children through EvaluateToken for the calling cell, coerces the results with
 * FormulaHelper, and passes them to DateArithmetic, SpreadsheetDateFunctions or .NET number
 * formatting. Every conversion between serial numbers and dates, and most numeric parsing, also
 * takes the document setting from Context.Document().xip(), so results depend on that shared
 * document state. An argument that evaluates to an error value is returned as the result rather
 * than thrown. Where a method checks its argument count, a wrong count throws CriteriaException.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator3
	{
		/// <summary>
		/// Returns the fraction of a year between two date serials, with an optional third argument
		/// choosing the basis. Start and end may come in either order, and the result is never
		/// negative for the bases handled.
		/// </summary>
		private object YearFrac(DocumentNode node, Cell cell)
		{
			// Two or three arguments are accepted; any other count throws instead of returning an
			// error value.
			if (node.Children() == null || node.Children().Count < 2 || node.Children().Count > 3)
			{
				throw new CriteriaException(StatusCode.WrongArgumentCount, Culture1.CalculateFunction + cell.Context().aect().jvp() + Culture1.CalculateFunction + cell.Address());
			}
			DocumentNode argument = (DocumentNode)node.Children()[0];
			// A result that is not a double, such as an error value, is passed back unchanged as
			// the function's result.
			object startValue = FormulaHelper.ToNumericValue(EvaluateToken(argument, cell), Context.Document().xip(), Context.Document().xjx());
			if (!(startValue is double))
			{
				return startValue;
			}
			// Flooring drops any time-of-day fraction, so 45000.75 counts as day 45000.
			double start = Math.Floor((double)startValue);
			argument = (DocumentNode)node.Children()[1];
			object endValue = FormulaHelper.ToNumericValue(EvaluateToken(argument, cell), Context.Document().xip(), Context.Document().xjx());
			if (!(endValue is double))
			{
				return endValue;
			}
			double end = Math.Floor((double)endValue);
			int basis = 0;
			if (node.Children().Count == 3)
			{
				argument = (DocumentNode)node.Children()[2];
				object basisValue = FormulaHelper.ParseNumericText(EvaluateToken(argument, cell), Context.Document().xip());
				if (!(basisValue is double))
				{
					return basisValue;
				}
				// The cast truncates toward zero, so a basis of 1.9 is treated as basis 1.
				basis = (int)ValueConverter.ToDouble(basisValue);
			}
			switch (basis)
			{
			// For bases 0 and 4, the earlier date always goes first to YearFraction30360 and the
			// day count it returns is divided by 360. The two bases differ only in the boolean
			// flag.
			case 0:
				if (start < end)
				{
					return DateArithmetic.YearFraction30360(start, end, false, Context.Document().xip()) / 360.0;
				}
				if (start > end)
				{
					return DateArithmetic.YearFraction30360(end, start, false, Context.Document().xip()) / 360.0;
				}
				return 0.0;
			case 1:
				if (start < end)
				{
					// Basis 1 divides the actual day difference by the value
					// YearFractionActualActual returns for the same ordered pair of dates.
					return (end - start) / DateArithmetic.YearFractionActualActual(start, end, Context.Document().xip());
				}
				if (start > end)
				{
					return (start - end) / DateArithmetic.YearFractionActualActual(end, start, Context.Document().xip());
				}
				return 0.0;
			case 2:
				// Basis 2 divides the absolute day difference by 360, so 360 days give exactly
				// 1.0.
				return Math.Abs(start - end) / 360.0;
			case 3:
				// Basis 3 divides by 365 instead, so serials 0 and 730 give 2.0.
				return Math.Abs(start - end) / 365.0;
			case 4:
				if (start < end)
				{
					return DateArithmetic.YearFraction30360(start, end, true, Context.Document().xip()) / 360.0;
				}
				if (start > end)
				{
					return DateArithmetic.YearFraction30360(end, start, true, Context.Document().xip()) / 360.0;
				}
				return 0.0;
			default:
				// Any basis outside 0 to 4, including negative values, gives the Num error value.
				return ErrorValue2.Num;
			}
		}
		/// <summary>
		/// Returns SpreadsheetDateFunctions.WeekDay for a date serial, or for each element when the
		/// first argument evaluates to an array. The optional second argument is the return type
		/// and defaults to 1.
		/// </summary>
		private object EvaluateDateArray(DocumentNode node, Cell cell)
		{
			if (node.Children() == null || node.Children().Count < 1 || node.Children().Count > 2)
			{
				throw new CriteriaException(StatusCode.WrongArgumentCount, Culture1.CalculateFunction + cell.Context().aect().jvp() + Culture1.CalculateFunction + cell.Address());
			}
			int returnType = 1;
			if (node.Children().Count > 1)
			{
				object typeValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
				typeValue = FormulaHelper.CoerceToNumber(Context, typeValue, true);
				if (typeValue is ErrorValue2)
				{
					return typeValue;
				}
				returnType = (int)ValueConverter.ToDouble(typeValue);
			}
			// The return type is coerced before the date argument is evaluated, so an error in the
			// type argument is returned first.
			object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
			if (value != null && value is Array)
			{
				Array rows = (Array)value;
				// Every row of the result gets the width of the first row. A null row is left as a
				// row of nulls.
				object[][] result = new object[rows.Length][];
				Array row = (Array)rows.GetValue(0);
				int columnCount = row.Length;
				for (int i = 0; i < rows.Length; i++)
				{
					result[i] = new object[columnCount];
					row = (Array)rows.GetValue(i);
					if (row == null)
					{
						continue;
					}
					for (int j = 0; j < row.Length; j++)
					{
						object item = row.GetValue(j);
						item = FormulaHelper.CoerceToNumber(Context, item, true);
						if (item is ErrorValue2)
						{
							// The first element that fails coercion ends the whole call with that
							// error, and no partial array is returned.
							return item;
						}
						DateTime date = FormatDetector.ToDateTimeValue((double)item, Context.Document().xip());
						result[i][j] = SpreadsheetDateFunctions.WeekDay(returnType, date);
					}
				}
				return result;
			}
			value = FormulaHelper.CoerceToNumber(Context, value, true);
			if (value is ErrorValue2)
			{
				return value;
			}
			double serial = (double)value;
			// Only the scalar path shifts serials below 60 down by one before conversion, so
			// serial 59 is converted as 58. Array elements are converted without this shift.
			if (serial < 60.0)
			{
				serial -= 1.0;
			}
			DateTime dateTime = FormatDetector.ToDateTimeValue(serial, Context.Document().xip());
			return SpreadsheetDateFunctions.WeekDay(returnType, dateTime);
		}
		/// <summary>
		/// Converts one argument node to a DateTime. An empty (null) argument is treated as serial
		/// 0, and other values are coerced with the flag set to false.
		/// </summary>
		private object EvaluateSerial(DocumentNode node, Cell cell)
		{
			object value = EvaluateToken(node, cell);
			if (value == null)
			{
				return FormatDetector.ToDateTimeValue(0.0, Context.Document().xip());
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			value = FormulaHelper.CoerceToNumber(Context, value, false);
			if (value is ErrorValue2)
			{
				return value;
			}
			return FormatDetector.ToDateTimeValue((double)value, Context.Document().xip());
		}
		/// <summary>
		/// Returns an argument as a number, with null treated as 0.0. The callers use it for month
		/// and day counts, not for dates.
		/// </summary>
		private object EvaluateStartDate(DocumentNode node, Cell cell)
		{
			object value = EvaluateToken(node, cell);
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			return FormulaHelper.CoerceToNumber(Context, value, false);
		}
		/// <summary>
		/// Shifts the start date by the second argument, as whole calendar months or as workdays,
		/// depending on which of two fixed names functionName matches. Any other name gives null.
		/// </summary>
		private object EvaluateAddMonths(DocumentNode node, Cell cell, string functionName)
		{
			object startValue = EvaluateSerial((DocumentNode)node.Children()[0], cell);
			if (startValue is ErrorValue2)
			{
				return startValue;
			}
			DateTime start = (DateTime)startValue;
			object value = null;
			string name;
			// The start date has already been evaluated at this point, so its error takes priority
			// even when the name then leads to a null result.
			if ((name = functionName) == null)
			{
				return null;
			}
			if (name == Strings.DapperInj_MorghulHillside(16))
			{
				value = EvaluateStartDate((DocumentNode)node.Children()[1], cell);
				if (value is ErrorValue2)
				{
					return value;
				}
				int months = (int)ValueConverter.ToDouble(value);
				// DateTime.AddMonths clamps to the last day of the target month, so January 31
				// plus one month gives the end of February. The count is truncated, so 2.9 months
				// adds 2.
				return start.AddMonths(months);
			}
			if (name == Strings.DapperInj_MorghulHillside(17))
			{
				value = EvaluateStartDate((DocumentNode)node.Children()[1], cell);
				if (value is ErrorValue2)
				{
					return value;
				}
				int days = (int)ValueConverter.ToDouble(value);
				DateTime[] holidays = null;
				// The optional third argument is converted into a holiday list. Without it, null
				// is passed and no holidays are excluded.
				if (node.Children().Count >= 3)
				{
					value = EvaluateToken((DocumentNode)node.Children()[2], cell);
					value = FormulaHelper.ToDateArray(value, cell, Context.Document().xip());
					if (value is ErrorValue2)
					{
						return value;
					}
					holidays = (DateTime[])value;
				}
				return SpreadsheetDateFunctions.AddWorkdaysExcludingHolidays(start, days, holidays);
			}
			return null;
		}
		/// <summary>
		/// Counts workdays between two dates through SpreadsheetDateFunctions.CountWorkdays, with
		/// an optional third argument as a holiday list. Both dates are evaluated and checked for
		/// errors before the node name is tested.
		/// </summary>
		private object EvaluateNetworkDays(DocumentNode node, Cell cell)
		{
			object startValue = EvaluateSerial((DocumentNode)node.Children()[0], cell);
			if (startValue is ErrorValue2)
			{
				return startValue;
			}
			object endValue = EvaluateSerial((DocumentNode)node.Children()[1], cell);
			if (endValue is ErrorValue2)
			{
				return endValue;
			}
			DateTime start = (DateTime)startValue;
			DateTime end = (DateTime)endValue;
			string name;
			if ((name = node.Name()) == null)
			{
				return null;
			}
			// Any node name other than this fixed one gives null, not an error value.
			if (!(name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
			{
				return null;
			}
			DateTime[] holidays = null;
			if (node.Children().Count >= 3)
			{
				object value = EvaluateToken((DocumentNode)node.Children()[2], cell);
				value = FormulaHelper.ToDateArray(value, cell, Context.Document().xip());
				if (value is ErrorValue2)
				{
					return value;
				}
				holidays = (DateTime[])value;
			}
			return SpreadsheetDateFunctions.CountWorkdays(start, end, holidays, Context.Document().xip());
		}
		/// <summary>
		/// Returns the week number of a date serial from SpreadsheetDateFunctions.WeekNumber, with
		/// an optional return type that defaults to 1.
		/// </summary>
		private object EvaluateDateDifference(DocumentNode node, Cell cell)
		{
			if (node.Children() == null || node.Children().Count < 1 || node.Children().Count > 2)
			{
				throw new CriteriaException(StatusCode.WrongArgumentCount, Culture1.CalculateFunction + cell.Context().aect().jvp() + Culture1.CalculateFunction + cell.Address());
			}
			object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
			value = FormulaHelper.CoerceToNumber(Context, value, true);
			if (value is ErrorValue2)
			{
				return value;
			}
			DateTime date = FormatDetector.ToDateTimeValue((double)value, Context.Document().xip());
			int returnType = 1;
			if (node.Children().Count > 1)
			{
				value = EvaluateToken((DocumentNode)node.Children()[1], cell);
				value = FormulaHelper.CoerceToNumber(Context, value, true);
				if (value is ErrorValue2)
				{
					return value;
				}
				returnType = (int)ValueConverter.ToDouble(value);
			}
			return SpreadsheetDateFunctions.WeekNumber(date, returnType);
		}
		/// <summary>
		/// Applies SpreadsheetDateFunctions.ToDateValue with the given mode to a single value, or
		/// to each element of an array. The result array keeps the input's row count.
		/// </summary>
		private object EvaluateArrayWithMode(DocumentNode node, Cell cell, int mode)
		{
			if (node.Children() == null || node.Children().Count != 1)
			{
				throw new CriteriaException(StatusCode.WrongArgumentCount, Culture1.CalculateFunction + cell.Context().aect().jvp() + Culture1.CalculateFunction + cell.Address());
			}
			DocumentNode argument = (DocumentNode)node.Children()[0];
			object value = EvaluateToken(argument, cell);
			if (value == null || !(value is Array))
			{
				// Null and non-array values, including errors, are handed to ToDateValue as they
				// are and are not checked here.
				return SpreadsheetDateFunctions.ToDateValue(mode, value, Context.Document());
			}
			Array rows = (Array)value;
			object row = rows.GetValue(0);
			object[][] result = new object[rows.Length][];
			// A one-dimensional input, whose rows are not arrays, becomes a single-column result
			// in which each row's value goes into column 0.
			int columnCount = 1;
			if (row is Array)
			{
				Array firstRow = (Array)row;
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
				if (row is Array)
				{
					Array items = (Array)row;
					for (int j = 0; j < items.Length; j++)
					{
						result[i][j] = SpreadsheetDateFunctions.ToDateValue(mode, items.GetValue(j), Context.Document());
					}
				}
				else
				{
					result[i][0] = SpreadsheetDateFunctions.ToDateValue(mode, row, Context.Document());
				}
			}
			return result;
		}
		/// <summary>
		/// Rounds a number to a given count of decimals and returns it as text, by default grouped
		/// with the current culture's group separator. A true third argument leaves the grouping
		/// out.
		/// </summary>
		private object EvaluateNumberFormat(DocumentNode node, Cell cell)
		{
			if (node.Children() == null || node.Children().Count < 1 || node.Children().Count > 3)
			{
				throw new CriteriaException(StatusCode.WrongArgumentCount, Culture1.CalculateFunction + cell.Context().aect().jvp() + Culture1.CalculateFunction + cell.Address());
			}
			DocumentNode argument = (DocumentNode)node.Children()[0];
			object number = EvaluateToken(argument, cell);
			number = FormulaHelper.ParseNumericText(number, Context.Document().xip());
			if (number is ErrorValue2)
			{
				return number;
			}
			object decimalsValue;
			if (node.Children().Count > 1)
			{
				argument = (DocumentNode)node.Children()[1];
				decimalsValue = EvaluateToken(argument, cell);
				// An empty decimals argument falls back to 2, the same as when the argument is
				// absent.
				if (decimalsValue == null)
				{
					decimalsValue = 2.0;
				}
				else
				{
					decimalsValue = FormulaHelper.ParseNumericText(decimalsValue, Context.Document().xip());
					if (decimalsValue is ErrorValue2)
					{
						return decimalsValue;
					}
				}
			}
			else
			{
				decimalsValue = 2.0;
			}
			int decimals = (int)ValueConverter.ToDouble(decimalsValue);
			// A negative decimal count rounds to the left of the point: for -1, 1234 × 0.1 + 0.5 =
			// 123.9, which truncates to 123 and divides back to 1230.
			double factor = Math.Pow(10.0, decimals);
			double value = (double)number;
			double rounded;
			// Half is rounded away from zero: with 1 decimal, 1.25 becomes 12.5 + 0.5 = 13, which
			// gives 1.3, and -1.25 becomes -13, which gives -1.3.
			if (value > 0.0)
			{
				rounded = Math.Truncate(value * factor + 0.5) / factor;
			}
			else
			{
				rounded = Math.Truncate(value * factor - 0.5) / factor;
			}
			bool noCommas = false;
			if (node.Children().Count == 3)
			{
				argument = (DocumentNode)node.Children()[2];
				object flag = EvaluateToken(argument, cell);
				// An empty third argument makes the whole function return null rather than using
				// the default. A non-boolean flag keeps grouping on.
				if (flag == null)
				{
					return null;
				}
				if (flag is bool)
				{
					noCommas = (bool)flag;
				}
			}
			if (noCommas)
			{
				StringBuilder plainFormat = new StringBuilder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				// Decimal places are added to the format only for a positive decimal count, so for
				// zero or negative counts the rounded value prints without a fraction.
				if (decimals > 0)
				{
					plainFormat.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					for (int i = 0; i < decimals; i++)
					{
						plainFormat.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
					}
				}
				return rounded.ToString(plainFormat.ToString());
			}
			// The grouped pattern puts the current culture's group separator between two copies of
			// the base format text. Decimal places are then added the same way as in the ungrouped
			// branch.
			StringBuilder groupedFormat = new StringBuilder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			if (decimals > 0)
			{
				groupedFormat.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				for (int i = 0; i < decimals; i++)
				{
					groupedFormat.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
			}
			return rounded.ToString(groupedFormat.ToString());
		}
	}
