/*
 * Implements spreadsheet-style numeric functions that each take the raw argument text of one call
 * and return the result as a string. Each method splits the arguments with SplitArguments or
 * ExpandRangeReferences, resolves each one through EvaluateToken, parses it with double.TryParse
 * and does the arithmetic. Wrong argument counts and unparsable input come back as entries of
 * ErrorMessages, or as "0" in some methods, and are not thrown. Results are formatted with the
 * current culture's default ToString, except in Percentile.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
	public string Percentile(string formula)
	{
		string[] args = SplitArguments(formula);
		int count = args.GetLength(0);
		// Only two or three arguments are accepted: a range, the value to rank and an optional
		// digit count.
		if (count != 2 && count != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double significance = 3.0;
		string text = EvaluateToken(args[1]);
		double x;
		if (!double.TryParse(text, NumberStyles.Any, null, out x))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (count == 3)
		{
			text = EvaluateToken(args[2]);
			// The digit count must be a whole number of at least 1; it sets how many '#'
			// placeholders the output format gets, and defaults to 3.
			if (!double.TryParse(text, NumberStyles.Integer, null, out significance) || significance < 1.0)
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		double[] values = ParseNumericValues(args[0]);
		int length = values.GetLength(0);
		Array.Sort(values);
		// If no sorted value exceeds x, the loop never breaks early and the rank stays 1.0.
		double rank = 1.0;
		for (int index = 0; index < length; index++)
		{
			if (!(values[index] > x))
			{
				continue;
			}
			int equalCount = 0;
			while (equalCount + index < length && values[equalCount + index] == x)
			{
				equalCount++;
			}
			// For values {1,2,3,4} and x = 2.5, the first larger value is at index 2, giving 1/3
			// here.
			rank = (double)(index - 1) / (double)(index + length - index - equalCount - 1);
			// When the previous value is below x, the rank is interpolated by where x falls
			// between its neighbours: lower = 2/3, and 2/3 + (1/3 - 2/3) * (1 - 0.5/1) gives 0.5.
			if (index > 0 && values[index - 1] < x)
			{
				double lower = (double)index / (double)(length - 1);
				rank = lower + (rank - lower) * (1.0 - (x - values[index - 1]) / (values[index] - values[index - 1]));
			}
			break;
		}
		string format = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7) + new string('#', (int)significance);
		return rank.ToString(format);
	}

	public string Product(string formula)
	{
		string[] args = SplitArguments(formula);
		if (args.GetLength(0) != 2)
		{
			return ErrorMessages[ErrorIndex2];
		}
		double number;
		if (!double.TryParse(EvaluateToken(args[0]), NumberStyles.Any, null, out number))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double chosen;
		if (!double.TryParse(EvaluateToken(args[1]), NumberStyles.Any, null, out chosen))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		// Adding 0.1 before truncating lets inputs such as 4.9999 count as 5.
		int chosenCount = (int)(chosen + 0.1);
		int total = (int)(number + 0.1);
		double result = 1.0;
		// Multiplies the chosenCount highest integers ending at total; 5 and 2 give 4 * 5 = 20,
		// and a count of 0 leaves the result at 1.
		for (int factor = total - chosenCount + 1; factor <= total; factor++)
		{
			result *= factor;
		}
		return result.ToString();
	}

	public string Pi(string formula)
	{
		// The formula text is ignored.
		return 3.1415926535897931.ToString();
	}

	public string BondYield(string formula)
	{
		string[] args = SplitArguments(formula);
		int count = args.GetLength(0);
		// Takes rate, periods and present value, then an optional future value and an optional
		// type flag.
		if (count != 5 && count != 4 && count != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double periods = 0.0;
		double presentValue = 0.0;
		double futureValue = 0.0;
		double type = 0.0;
		for (int i = 0; i < count; i++)
		{
			args[i] = EvaluateToken(args[i]);
		}
		double rate;
		if (!double.TryParse(args[0], NumberStyles.Any, null, out rate))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(args[1], NumberStyles.Any, null, out periods))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(args[2], NumberStyles.Any, null, out presentValue))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (count != 3)
		{
			if (!double.TryParse(args[3], NumberStyles.Any, null, out futureValue))
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		if (count > 4)
		{
			if (!double.TryParse(args[4], NumberStyles.Any, null, out type))
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		// Any type whose magnitude is above 0.5 counts as 1, and anything else as 0.
		type = (Math.Abs(type) > 0.5) ? 1.0 : 0.0;
		double growth = Math.Pow(1.0 + rate, periods);
		// With rate 0.1, 2 periods and present value 100, growth is 1.21 and this gives 0.1 * 121
		// / (1 * -0.21), about -57.62. A zero rate makes both numerator and denominator zero.
		double payment = rate * (futureValue + presentValue * growth) / ((1.0 + rate * type) * (1.0 - growth));
		return payment.ToString();
	}

	public string PoissonProbability(string formula)
	{
		string[] args = SplitArguments(formula);
		int count = args.GetLength(0);
		if (count != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double probability = 0.0;
		for (int i = 0; i < count; i++)
		{
			args[i] = EvaluateToken(args[i]);
		}
		double x;
		// Unparsable numbers give a probability of "0" rather than an error message.
		if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
		{
			return probability.ToString();
		}
		double mean;
		if (!double.TryParse(args[1], NumberStyles.Any, null, out mean))
		{
			return probability.ToString();
		}
		// Only an exact match with trueText selects the cumulative form; any other text gives the
		// single-point form.
		bool cumulative = args[2] == trueText;
		int events = (int)x;
		if (cumulative)
		{
			double factorial = 1.0;
			double power = 1.0;
			probability = 0.0;
			// Sums mean^k / k! for k from 0 to events, updating the factorial and power
			// incrementally; mean 2 and x = 1 give (1 + 2) * e^-2, about 0.406.
			for (int term = 0; term <= events; term++)
			{
				probability += power / factorial;
				factorial *= term + 1;
				power *= mean;
			}
			probability = Math.Exp(0.0 - mean) * probability;
		}
		else
		{
			double factorial = 1.0;
			for (int factor = 2; factor <= events; factor++)
			{
				factorial *= factor;
			}
			probability = Math.Exp(0.0 - mean) * Math.Pow(mean, (double)events) / factorial;
		}
		return probability.ToString();
	}

	public string Power(string formula)
	{
		double result = 0.0;
		// An argument list that starts with a non-letter must contain the list separator or a
		// colon, or it is rejected before being split.
		if (formula.Length > 0 && !char.IsLetter(formula[0]))
		{
			char[] separators = new char[2] { GetListSeparator(), ':' };
			if (formula.IndexOfAny(separators) == -1)
			{
				return ErrorMessages[ErrorIndex2];
			}
		}
		string[] args = ExpandRangeReferences(formula);
		if (args.GetLength(0) != 2)
		{
			return ErrorMessages[ErrorIndex2];
		}
		string baseText;
		string exponentText;
		try
		{
			baseText = EvaluateToken(args[0]);
			exponentText = EvaluateToken(args[1]);
		}
		catch (Exception ex)
		{
			// When ThrowOnError is set, the stored last error is rethrown instead of returning the
			// exception message.
			if (ThrowOnError && GetLastError() != null)
			{
				throw GetLastError();
			}
			return ex.Message;
		}
		// These styles accept signs, decimals, thousands separators and exponents but not currency
		// symbols; unparsable input returns "0".
		NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
		double baseValue;
		if (!double.TryParse(baseText, styles, null, out baseValue))
		{
			return result.ToString();
		}
		double exponent;
		if (!double.TryParse(exponentText, styles, null, out exponent))
		{
			return result.ToString();
		}
		result = Math.Pow(baseValue, exponent);
		return result.ToString();
	}

	public string PresentValue(string formula)
	{
		string[] args = SplitArguments(formula);
		int count = args.GetLength(0);
		// Takes rate, period, number of periods and present value, then an optional future value
		// and an optional type flag.
		if (count != 6 && count != 5 && count != 4)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double presentValue = 0.0;
		double futureValue = 0.0;
		double type = 0.0;
		for (int i = 0; i < count; i++)
		{
			args[i] = EvaluateToken(args[i]);
		}
		double rate;
		if (!double.TryParse(args[0], NumberStyles.Any, null, out rate))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double period;
		if (!double.TryParse(args[1], NumberStyles.Any, null, out period))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double periods;
		if (!double.TryParse(args[2], NumberStyles.Any, null, out periods))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(args[3], NumberStyles.Any, null, out presentValue))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (count != 4)
		{
			if (!double.TryParse(args[4], NumberStyles.Any, null, out futureValue))
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		if (count > 5)
		{
			if (!double.TryParse(args[5], NumberStyles.Any, null, out type))
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		type = (Math.Abs(type) > 0.5) ? 1.0 : 0.0;
		// Uses the same payment formula as BondYield. The period argument is parsed and checked
		// but does not enter it.
		double growth = Math.Pow(1.0 + rate, periods);
		double payment = rate * (futureValue + presentValue * growth) / ((1.0 + rate * type) * (1.0 - growth));
		double interest = 0.0;
		// CalculateBondPrice receives the whole original formula; if its result does not parse,
		// TryParse leaves interest at 0.
		double.TryParse(CalculateBondPrice(formula), NumberStyles.Any, null, out interest);
		double principal = payment - interest;
		return principal.ToString();
	}

	public string CumulativeSum(string formula)
	{
		string[] args = SplitArguments(formula);
		int count = args.GetLength(0);
		if (count != 3 && count != 4)
		{
			return ErrorMessages[CurrentIndex2];
		}
		string text = EvaluateToken(args[2]);
		double lowerBound = 0.0;
		if (!double.TryParse(text, NumberStyles.Any, null, out lowerBound))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		// Without a fourth argument the range is the single value lowerBound. If the fourth
		// argument fails to parse, TryParse sets the upper bound to 0.
		double upperBound = lowerBound;
		if (count == 4)
		{
			text = EvaluateToken(args[3]);
			double.TryParse(text, NumberStyles.Any, null, out upperBound);
		}
		double[] values = ParseNumericValues(args[1]);
		double[] criteria = ParseNumericValues(args[1]);
		int length = criteria.GetLength(0);
		if (length != values.GetLength(0))
		{
			return ErrorMessages[CurrentIndex2];
		}
		double sum = 0.0;
		for (int i = 0; i < length; i++)
		{
			double criterion = criteria[i];
			// Both bounds are inclusive.
			if (criterion >= lowerBound && criterion <= upperBound)
			{
				sum += values[i];
			}
		}
		return sum.ToString();
	}

	public string ConcatenateValues(string formula)
	{
		// Multiplies every numeric argument, and every numeric cell of any colon range, into one
		// product; empty or non-numeric results are skipped.
		double result = 1.0;
		bool isEmpty = true;
		UnquoteText(ref formula);
		string[] args = SplitArguments(formula);
		for (int i = 0; i < args.Length; i++)
		{
			string argument = args[i];
			string text;
			double value;
			if (argument.IndexOf(':') <= -1)
			{
				try
				{
					text = EvaluateToken(argument);
				}
				catch (Exception ex)
				{
					// An evaluation exception stops the whole call and returns its message.
					return ex.Message;
				}
				if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out value))
				{
					result *= value;
					isEmpty = false;
				}
				continue;
			}
			string[] cells = ExpandRangeReferences(argument);
			for (int j = 0; j < cells.Length; j++)
			{
				string cell = cells[j];
				try
				{
					text = EvaluateToken(cell);
				}
				catch (Exception ex)
				{
					return ex.Message;
				}
				if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out value))
				{
					result *= value;
					isEmpty = false;
				}
			}
		}
		// If no argument produced a number, a fixed string is returned instead of the starting
		// product of 1.
		if (isEmpty)
		{
			return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9);
		}
		return result.ToString();
	}
}
