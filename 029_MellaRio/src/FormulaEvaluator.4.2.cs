/*
 * Spreadsheet worksheet functions that each take one raw argument string and return their result
 * as text. Each one splits the string with SplitArguments, turns range tokens into cell references
 * with ExpandRangeReferences, and resolves each token through EvaluateToken. Bad argument counts
 * and unparseable values are reported by returning an entry from ErrorMessages rather than by
 * throwing. The date functions go through the shared serial-date helpers, BaseDate and the
 * Excel1900LeapBug flag.
 */
using System;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Counts the arguments and range cells that hold something. Range cells are evaluated and
	/// counted when the result is non-empty. Outside ranges, letter-led tokens are evaluated only
	/// when IgnoreBlanks is set, and an empty argument is counted only when IgnoreBlanks is set.
	/// </summary>
	public string CountMatches(string A_0)
	{
		int result = 0;
		this.UnquoteText(ref A_0);
		string[] array = SplitArguments(A_0);
		for (int i = 0; i < array.Length; i++)
		{
			string value = array[i];
			if (value.IndexOf(':') > -1)
			{
				string[] array2 = ExpandRangeReferences(value);
				for (int j = 0; j < array2.Length; j++)
				{
					string text;
					try
					{
						text = EvaluateToken(array2[j]);
					}
					catch (Exception ex)
					{
						// If ThrowOnError is set and an error was recorded, the first failing cell
						// aborts with that error. Otherwise its message text becomes the function
						// result.
						if (ThrowOnError && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					if (text.Length > 0)
					{
						result++;
					}
				}
			}
			else if (value.Equals(string.Empty) && IgnoreBlanks)
			{
				result++;
			}
			else if (value.Length > 0 && char.IsLetter(value, 0) && IgnoreBlanks)
			{
				string text2 = EvaluateToken(value);
				if (text2.Length > 0)
				{
					result++;
				}
			}
			else if (value.Length > 0)
			{
				result++;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Counts blank values. A value is blank when it evaluates to empty text or to Delimiter
	/// written twice, an empty delimited literal.
	/// </summary>
	public string CountEqualValues(string A_0)
	{
		int result = 0;
		string text2 = Delimiter + Delimiter;
		this.UnquoteText(ref A_0);
		string[] array = SplitArguments(A_0);
		for (int i = 0; i < array.Length; i++)
		{
			string value = array[i];
			if (value.IndexOf(':') > -1)
			{
				string[] array2 = ExpandRangeReferences(value);
				for (int j = 0; j < array2.Length; j++)
				{
					string text;
					try
					{
						text = EvaluateToken(array2[j]);
					}
					catch (Exception ex)
					{
						if (ThrowOnError && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					if (text.Length == 0 || text == text2)
					{
						result++;
					}
				}
			}
			else
			{
				string text;
				try
				{
					text = EvaluateToken(value);
				}
				catch (Exception ex)
				{
					if (ThrowOnError && GetLastError() != null)
					{
						throw GetLastError();
					}
					return ex.Message;
				}
				if (text.Length == 0 || text == text2)
				{
					result++;
				}
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Counts the cells of the range in the first argument that meet the criterion in the second.
	/// Each cell reference is joined to the criterion and evaluated by both parsers, and the cell
	/// counts only if the result equals trueText.
	/// </summary>
	public string FormatCell(string A_0)
	{
		int result = 0;
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (2 != length)
		{
			return ErrorMessages[CurrentIndex2];
		}
		string text = array[0];
		string text2 = array[1];
		// A criterion that starts with Delimiter gets a prefix unless its second character already
		// appears in that prefix string. Any other criterion has its delimiters removed.
		if (text2.Length > 1 && text2[0] == Delimiter[0] && CellsColor.b(string.Empty, 16).IndexOf(text2[1]) == -1)
		{
			text2 = CellsColor.b(string.Empty, 16) + text2;
		}
		else
		{
			text2 = text2.Replace(Delimiter, "");
		}
		string[] array2 = ExpandRangeReferences(text);
		int count = array2.GetLength(0);
		for (int i = 0; i < count; i++)
		{
			string text4 = array2[i] + text2;
			text4 = ParseFormula2(text4);
			text4 = ParseFormula(text4);
			if (text4 == trueText)
			{
				result++;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Population covariance, since it divides by n rather than n-1. For example, x={1,2,3} and
	/// y={2,4,6} have means 2 and 4. The products are 2, 0 and 2, which gives 4/3 ≈ 1.333.
	/// </summary>
	public string ComputeCovariance(string A_0)
	{
		double num = 0.0;
		double num2 = 0.0;
		int num4 = 0;
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (2 != length)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double[] array2 = ParseNumericValues(array[0]);
		double[] array3 = ParseNumericValues(array[1]);
		int num5 = (num4 = array3.GetLength(0));
		// Empty lists, and lists of different lengths, both return the argument-count error.
		if (num5 <= 0)
		{
			return ErrorMessages[CurrentIndex2];
		}
		if (num5 != array2.GetLength(0))
		{
			return ErrorMessages[CurrentIndex2];
		}
		for (int i = 0; i < num4; i++)
		{
			num += array3[i];
			num2 += array2[i];
		}
		num /= (double)num4;
		num2 /= (double)num4;
		double num6 = 0.0;
		for (int i = 0; i < num4; i++)
		{
			num6 += (array3[i] - num) * (array2[i] - num2);
		}
		double num7 = num6 / (double)num4;
		return num7.ToString();
	}

	/// <summary>
	/// Takes three evaluated numbers and passes them to CriticalBinomialValue. The first number is
	/// truncated to int, and the other two must lie strictly between 0 and 1. Unparseable input
	/// returns "0" rather than an error.
	/// </summary>
	public string ComputeLoanPayment(string A_0)
	{
		int num = 0;
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (length != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		for (int i = 0; i < length; i++)
		{
			array[i] = EvaluateToken(array[i]);
		}
		double a;
		double b2;
		double b;
		if (!double.TryParse(array[0], NumberStyles.Any, null, out a))
		{
			return num.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out b2))
		{
			return num.ToString();
		}
		if (!double.TryParse(array[2], NumberStyles.Any, null, out b))
		{
			return num.ToString();
		}
		if (!(b2 > 0.0) || !(b2 < 1.0) || !(b > 0.0) || !(b < 1.0))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		num = this.CriticalBinomialValue((int)a, b2, b);
		// int.MaxValue is the helper's signal that it found no result.
		if (num == int.MaxValue)
		{
			return ErrorMessages[FallbackIndex];
		}
		return num.ToString();
	}

	public string BuildDateValue(string A_0)
	{
		int num = 0;
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (length != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double a = 0.0;
		double x = 0.0;
		double y = 0.0;
		for (int i = 0; i < length; i++)
		{
			array[i] = EvaluateToken(array[i]);
		}
		if (double.TryParse(array[0], NumberStyles.Any, null, out a) && double.TryParse(array[1], NumberStyles.Any, null, out x) && double.TryParse(array[2], NumberStyles.Any, null, out y))
		{
			// Extra months carry into the year. Month 14 of year 2020 becomes month 2 of 2021.
			while (x > 12.0)
			{
				x -= 12.0;
				a++;
			}
			num = this.ComputeSerialDate((int)a, (int)x, (int)y);
		}
		// With IgnoreBlanks set, the normalized parts are joined by a separator string and parsed
		// as a date. A successful parse returns the short date text instead of the serial number.
		if (IgnoreBlanks)
		{
			DateTime result;
			if (DateTime.TryParse(string.Concat(a.ToString(), CellsColor.b(string.Empty, 15), x.ToString(), CellsColor.b(string.Empty, 15), y.ToString()), out result))
			{
				return result.ToShortDateString();
			}
		}
		return num.ToString();
	}

	/// <summary>
	/// Converts a date string to a serial number counted from BaseDate, where BaseDate itself is 1.
	/// Serials after 59 are shifted by one when Excel1900LeapBug is set.
	/// </summary>
	public string CountDaysBetween(string A_0)
	{
		A_0 = A_0.Replace(Delimiter, "");
		DateTime dateTime;
		try
		{
			dateTime = DateTime.Parse(A_0);
		}
		catch
		{
			return ErrorMessages[ValueErrorIndex];
		}
		int result = 1 + (dateTime - BaseDate).Days;
		if (Excel1900LeapBug && result > 59)
		{
			result++;
		}
		return result.ToString();
	}

	public string GetDayOfMonthValue(string A_0)
	{
		double a = 1.0;
		string text = EvaluateToken(A_0);
		DateTime dateTime;
		// Date text is tried first. Only if that fails is the token treated as a serial number,
		// and serials below 1 give day 0.
		if (DateTime.TryParse(text.Replace(Delimiter, string.Empty), out dateTime))
		{
			a = dateTime.Day;
			return a.ToString();
		}
		double a2;
		if (!double.TryParse(EvaluateToken(A_0), NumberStyles.Any, null, out a2))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (a2 < 1.0)
		{
			a = 0.0;
		}
		else
		{
			dateTime = this.ToDateFromSerial((int)a2);
			a = dateTime.Day;
		}
		return a.ToString();
	}

	/// <summary>
	/// 30/360 day count between two serials. An optional third argument, compared raw against
	/// trueText, selects the alternate end-of-month rule.
	/// </summary>
	public string ComputeDays360(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (length != 2 && length != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		bool flag = false;
		int result = 0;
		double num3;
		double num4;
		if (!double.TryParse(EvaluateToken(array[0]), NumberStyles.Any, null, out num3))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(EvaluateToken(array[1]), NumberStyles.Any, null, out num4))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (length != 2 && !(flag = array[2] == trueText))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		DateTime date = this.ToDateFromSerial((int)num3);
		DateTime date2 = this.ToDateFromSerial((int)num4);
		bool swapped = false;
		// A start on day 31 becomes day 30.
		if (date.Day == 31)
		{
			date = date.AddDays(-1.0);
		}
		if (date2.Day == 31)
		{
			// Under the default rule, an end on day 31 rolls forward to the 1st of the next month
			// when the start is before day 30. For example, Jan 15 to Mar 31 becomes Jan 15 to Apr
			// 1: 1-15 + 30*3 = 76.
			if (!flag && date.Day < 30)
			{
				date2 = date2.AddDays(1.0);
			}
			else
			{
				date2 = date2.AddDays(-1.0);
			}
		}
		// Dates are ordered for the subtraction, and the sign is restored afterwards.
		if (date2 < date)
		{
			swapped = true;
			DateTime temp = date;
			date = date2;
			date2 = temp;
		}
		result = date2.Day - date.Day;
		result += 30 * (date2.Month - date.Month);
		result += 360 * (date2.Year - date.Year);
		if (swapped)
		{
			result = -result;
		}
		return result.ToString();
	}

	/// <summary>
	/// Fixed-declining-balance depreciation for the period given by the fourth argument. The rate
	/// is derived from the first three arguments, and an optional fifth argument gives the months
	/// in the first year, defaulting to 12. Only the final period's amount is returned.
	/// </summary>
	public string ComputeDecliningBalance(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int length = array.GetLength(0);
		if (length != 5 && length != 4)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double num8 = 12.0;
		double num6 = 0.0;
		for (int num10 = 0; num10 < length; num10++)
		{
			array[num10] = EvaluateToken(array[num10]);
		}
		double a;
		double x;
		double y;
		double period;
		if (!double.TryParse(array[0], NumberStyles.Any, null, out a))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out x))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(array[2], NumberStyles.Any, null, out y))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(array[3], NumberStyles.Any, null, out period))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (length != 4 && !double.TryParse(array[4], NumberStyles.Any, null, out num8))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		// Rate is 1 - (second/first)^(1/third), rounded to 3 places. For 1000, 100 and 2 this is 1
		// - 0.3162 = 0.684.
		double num4 = Math.Round(1.0 - Math.Pow(x / a, 1.0 / y), 3);
		double num9 = 0.0;
		for (int num7 = 1; num7 <= period; num7++)
		{
			// The first period is prorated by months/12. Periods beyond the third argument use the
			// remaining (12 - months)/12. Every other period applies the rate to the remaining
			// value, so the example's second period is (1000-684)*0.684 = 216.144.
			if (num7 == 1)
			{
				num6 = a * num4 * num8 / 12.0;
			}
			else if (num7 > y)
			{
				num6 = (a - num9) * num4 * (12.0 - num8) / 12.0;
			}
			else
			{
				num6 = (a - num9) * num4;
			}
			num9 += num6;
		}
		return num6.ToString();
	}
}
