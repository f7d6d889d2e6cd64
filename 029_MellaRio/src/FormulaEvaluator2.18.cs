using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
	/*
	The following method sums the squares of the paired values of two ranges.
	*/
	public string ComputeSumOfSquares(string expression)
	{
		string[] arguments = SplitArguments(expression);
		if (arguments.GetLength(0) != 2)
		{
			return ErrorMessages[afop];
		}
		string[] coeffX = ExpandRange(arguments[0]);
		string[] coeffY = ExpandRange(arguments[1]);
		int count = coeffX.GetLength(0);
		if (count != coeffY.GetLength(0))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		double sum = 0.0;
		double valueX;
		double valueY;
		for (int index = 0; index < count; index++)
		{
			if (!double.TryParse(EvaluateFormula(coeffX[index]), NumberStyles.Any, null, out valueX))
			{
				continue;
			}
			if (!double.TryParse(EvaluateFormula(coeffY[index]), NumberStyles.Any, null, out valueY))
			{
				continue;
			}
			sum += valueX * valueX + valueY * valueY;
		}
		return sum.ToString();
	}

	/*
	The following method sums the squares of the differences of the paired values of two ranges.
	*/
	public string ComputeSumOfSquaredDifferences(string expression)
	{
		string[] arguments = SplitArguments(expression);
		if (arguments.GetLength(0) != 2)
		{
			return ErrorMessages[afop];
		}
		string[] coeffX = ExpandRange(arguments[0]);
		string[] coeffY = ExpandRange(arguments[1]);
		int count = coeffX.GetLength(0);
		if (count != coeffY.GetLength(0))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		double sum = 0.0;
		double valueX;
		double valueY;
		for (int index = 0; index < count; index++)
		{
			if (!double.TryParse(EvaluateFormula(coeffX[index]), NumberStyles.Any, null, out valueX))
			{
				continue;
			}
			if (!double.TryParse(EvaluateFormula(coeffY[index]), NumberStyles.Any, null, out valueY))
			{
				continue;
			}
			sum += Math.Pow(valueX - valueY, 2.0);
		}
		return sum.ToString();
	}

	/*
	The following method calculates the sum-of-years' digits depreciation from cost, salvage, life and period.
	*/
	public string ComputeRatio3(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 4)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		for (int index = 0; index < count; index++)
		{
			arguments[index] = EvaluateFormula(arguments[index]);
		}
		double cost;
		double salvage;
		double life;
		double period;
		if (!double.TryParse(arguments[0], NumberStyles.Any, null, out cost))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[1], NumberStyles.Any, null, out salvage))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[2], NumberStyles.Any, null, out life))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[3], NumberStyles.Any, null, out period))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		double result = (cost - salvage) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
		return result.ToString();
	}

	/*
	The following method returns the tangent of the value.
	*/
	public string ApplyTan(string expression)
	{
		return ApplyNumericFunction(expression, new UnaryFunction(Math.Tan)).ToString();
	}

	/*
	The following method returns the hyperbolic tangent of the value.
	*/
	public string ApplyTanh(string expression)
	{
		return ApplyNumericFunction(expression, new UnaryFunction(Math.Tanh)).ToString();
	}

	/*
	The following method converts a number into text using a format code.
	A format code with date or time parts formats the number as a date; any other code is used as a number format.
	*/
	public string FormatDate(string expression)
	{
		string[] arguments = SplitArguments(expression);
		string text = arguments[0];
		string format = arguments[1].Replace(Delimiter, "");
		text = EvaluateFormula(text);
		double number;
		if (double.TryParse(text, NumberStyles.Any, null, out number))
		{
			if (format.Length <= 0 || format.ToUpper().IndexOfAny(new char[]
			{
				'M',
				'D',
				'Y',
				'S',
				'T'
			}) <= -1)
			{
				format = string.Format(RecordTableEnumerator.b("", 6), format);
				text = string.Format(format, number);
			}
			else
			{
				format = format.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
				DateTime dateTime = DateTime.FromOADate(number);
				text = dateTime.ToString(format);
			}
		}
		return Delimiter + text + Delimiter;
	}

	/*
	The following method converts hour, minute and second into a fraction of a day.
	*/
	public string ParseTimeOfDay(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		double result = 0.0;
		for (int index = 0; index < count; index++)
		{
			arguments[index] = EvaluateFormula(arguments[index]);
		}
		double hours;
		double minutes;
		double seconds;
		if (double.TryParse(arguments[0], NumberStyles.Any, null, out hours)
			&& double.TryParse(arguments[1], NumberStyles.Any, null, out minutes)
			&& double.TryParse(arguments[2], NumberStyles.Any, null, out seconds))
		{
			result = (hours + (minutes + seconds / 60.0) / 60.0) / 24.0;
		}
		return result.ToString(RecordTableEnumerator.b("", 10));
	}

	/*
	The following method converts a time text into a fraction of a day.
	*/
	public string ParseTimeToFraction(string expression)
	{
		double result;
		expression = EvaluateFormula(expression);
		try
		{
			if (expression.IndexOf(Delimiter) > -1)
			{
				expression = expression.Replace(Delimiter, "");
			}
			DateTime dateTime = DateTime.Parse(expression);
			result = (dateTime.Hour + (dateTime.Minute + dateTime.Second / 60.0) / 60.0) / 24.0;
		}
		catch
		{
			return ErrorMessages[InvalidValueIndex];
		}
		return result.ToString(RecordTableEnumerator.b("", 4));
	}

	/*
	This method returns the serial number of the current date.
	*/
	public string CurrentDateSerial(string expression)
	{
		DateTime now = DateTime.Now;
		return SerialFromDate(now.Year, now.Month, now.Day).ToString();
	}

	/*
	The following method evaluates the text and trims quotes and spaces from both ends.
	*/
	public string TrimQuotes(string expression)
	{
		string text = EvaluateFormula(expression).Trim(new char[]
		{
			'"',
			' '
		});
		int length = 0;
		while (text.Length != length)
		{
			length = text.Length;
			text = text.Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		}
		return text;
	}

	/*
	The following method returns the mean of the values after excluding the given fraction of the lowest and highest values.
	*/
	public string ComputeTrimmedMean(string expression)
	{
		string[] arguments = SplitArguments(expression);
		if (arguments.GetLength(0) != 2)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		string percentText = EvaluateFormula(arguments[1]);
		double percent;
		if (!double.TryParse(percentText, NumberStyles.Any, null, out percent))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		double[] values = ParseNumericValues(arguments[0]);
		int count = values.GetLength(0);
		int excluded = (int)(percent * count);
		excluded /= 2;
		if (excluded < 1 || 2 * excluded >= count)
		{
			return ErrorMessages[InvalidValueIndex];
		}
		Array.Sort<double>(values);
		double sum = 0.0;
		count -= excluded;
		for (int index = excluded; index < count; index++)
		{
			sum += values[index];
		}
		double mean = sum / (count - excluded);
		return mean.ToString();
	}

	/*
	The following method returns the text for true.
	*/
	public string GetLabel(string expression)
	{
		return TrueText;
	}

	/*
	The following method truncates a number to the given number of digits.
	*/
	public string TruncateToDigits(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		double digits = 0.0;
		if (count == 2)
		{
			double.TryParse(EvaluateFormula(arguments[1]), NumberStyles.Integer, null, out digits);
		}
		expression = EvaluateFormula(arguments[0]);
		double number;
		if (!double.TryParse(expression, NumberStyles.Any, null, out number))
		{
			return RecordTableEnumerator.b("", 16);
		}
		string format;
		if (digits <= 0.0)
		{
			format = RecordTableEnumerator.b("", 16);
		}
		else
		{
			format = RecordTableEnumerator.b("", 16) + new string('0', (int)digits);
		}
		double scale = Math.Pow(10.0, digits);
		int sign = number < 0.0 ? -1 : 1;
		double result = sign * Math.Floor(scale * Math.Abs(number)) / scale;
		return result.ToString(format);
	}

	/*
	This method converts the text to upper case.
	*/
	public string ToUpperText(string expression)
	{
		return EvaluateFormula(expression).ToUpper();
	}

	/*
	This method returns the evaluated text.
	*/
	public string Normalize(string expression)
	{
		return EvaluateFormula(expression);
	}

	/*
	The following method returns the variance of the numeric values.
	*/
	public string ComputeMean(string expression)
	{
		double[] values = ParseNumericValues(expression);
		return ComputeVariance(values).ToString();
	}

	/*
	The following method returns the variance of the values, counting logical values.
	*/
	public string ComputeMeanOfRange(string expression)
	{
		double[] values = ParseValuesWithBooleans(expression);
		return ComputeVariance(values).ToString();
	}

	/*
	This method returns the variance of the numeric values scaled by (n - 1) / n.
	*/
	public string ComputeSampleVariance(string expression)
	{
		double[] values = ParseNumericValues(expression);
		int length = values.GetLength(0);
		return ((length - 1) * ComputeVariance(values) / length).ToString();
	}

	/*
	This method returns the variance of the values, counting logical values, scaled by (n - 1) / n.
	*/
	public string ComputeSampleVarianceOfRange(string expression)
	{
		double[] values = ParseValuesWithBooleans(expression);
		int length = values.GetLength(0);
		return ((length - 1) * ComputeVariance(values) / length).ToString();
	}

	/*
	The following method returns the declining balance depreciation between a start and an end period.
	*/
	public string ComputeWeightedSum(string expression)
	{
		string[] arguments = SplitArguments(expression);
		int count = arguments.GetLength(0);
		if (count != 5 && count != 6 && count != 7)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		double factor = 2.0;
		double switchFlag = 0.0;
		double depreciation = 0.0;
		double total = 0.0;
		for (int index = 0; index < count; index++)
		{
			arguments[index] = EvaluateFormula(arguments[index]);
		}
		double cost;
		double salvage;
		double life;
		double startPeriod;
		double endPeriod;
		if (!double.TryParse(arguments[0], NumberStyles.Any, null, out cost))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[1], NumberStyles.Any, null, out salvage))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[2], NumberStyles.Any, null, out life))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[3], NumberStyles.Any, null, out startPeriod))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(arguments[4], NumberStyles.Any, null, out endPeriod))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (count > 5 && !double.TryParse(arguments[5], NumberStyles.Any, null, out factor))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (count > 6 && !double.TryParse(arguments[6], NumberStyles.Any, null, out switchFlag))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		double rate = factor / life;
		double accumulated = 0.0;
		double straightLine = (cost - salvage) / life;
		bool useStraightLine = Math.Abs(switchFlag) > 0.5;
		int period = 0;
		while (period < endPeriod)
		{
			period++;
			if (period != life)
			{
				depreciation = (cost - accumulated) * rate;
				if (useStraightLine && depreciation < straightLine)
				{
					depreciation = straightLine;
				}
			}
			else
			{
				depreciation = cost - salvage - accumulated;
			}
			accumulated += depreciation;
			if (period > startPeriod && period <= endPeriod)
			{
				total += depreciation;
			}
			else if (period - endPeriod < 0.99 && period - endPeriod > 0.0)
			{
				total += depreciation * (endPeriod - period + 1.0);
			}
		}
		return total.ToString();
	}
}
