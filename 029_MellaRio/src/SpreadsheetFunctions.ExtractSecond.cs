/*
 * Spreadsheet-style worksheet functions that each take a raw argument string and return their
 * result as a string. Arguments are split with SplitDelimitedText, single tokens are resolved with
 * ParseCellToken, ranges are expanded with ParseCellRange, and numeric lists are gathered with
 * ParseNumericValues or ParseNumericArgs. Bad input returns an entry of afpl chosen by ErrorIndex,
 * ResultIndex, AltLabelIndex or afre. When resolving a token throws, the exception message is
 * returned as the result, unless rethrowErrors is set and LastError() is non-null, in which case
 * that stored error is thrown instead.
 */
using System;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
	public string ExtractSecond(string sparam)
	{
		// Falls back to the current time, so input that parses neither as a date nor as a number
		// yields the current second.
		DateTime now = DateTime.Now;
		sparam = this.ParseCellToken(sparam);
		if (sparam.IndexOf(this.afsh) > -1)
		{
			// Once afsh is stripped, DateTime.Parse is not guarded here, so text that cannot be
			// parsed throws to the caller.
			sparam = sparam.Replace(this.afsh, "");
			now = DateTime.Parse(sparam);
		}
		else
		{
			try
			{
				now = DateTime.Parse(sparam);
			}
			catch
			{
				double num;
				// A plain number is read as an OLE Automation date whose fractional part is the
				// time of day, e.g. 0.25 gives 06:00:00 and so second 0.
				if (double.TryParse(sparam, NumberStyles.Any, null, out num))
				{
					now = DateTime.FromOADate(num);
				}
			}
		}
		return now.Second.ToString();
	}

	public string EvaluateSign(string sparam)
	{
		int num = 0;
		double value;
		string text;
		// Literal path: the text is non-empty, does not start with a letter, and has no argument
		// separator or colon; e.g. "-3.2" gives Math.Sign -1 and returns "-1".
		if (sparam.Length > 0 && !char.IsLetter(sparam[0]) && sparam.IndexOfAny(new char[] { ArgumentSeparator(), ':' }) == -1)
		{
			if (!double.TryParse(sparam, NumberStyles.Number | NumberStyles.AllowExponent, null, out value))
			{
				return this.afpl[this.AltLabelIndex];
			}
			num = Math.Sign(value);
			return num.ToString();
		}
		if (sparam.Length > 0 && (sparam[0] == '\u0092' || sparam[0] == 'u' || sparam[0] == 'n' || sparam.IndexOfAny(this.SeparatorChars) > -1))
		{
			sparam = sparam.Replace('{', '(');
			sparam = sparam.Replace('}', ')');
			try
			{
				text = this.ExpandFormulas(sparam);
			}
			catch (Exception ex)
			{
				if (this.rethrowErrors && this.LastError() != null)
				{
					throw this.LastError();
				}
				return ex.Message;
			}
			if (!double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value))
			{
				return this.afpl[this.AltLabelIndex];
			}
			num = Math.Sign(value);
			return num.ToString();
		}
		// Otherwise the argument is treated as a range; the first cell that resolves to a
		// non-empty number decides the sign, and "0" is returned if none does.
		string[] array = this.ParseCellRange(sparam);
		for (int i = 0; i < array.Length; i++)
		{
			try
			{
				text = this.ParseCellToken(array[i]);
			}
			catch (Exception ex)
			{
				if (this.rethrowErrors && this.LastError() != null)
				{
					throw this.LastError();
				}
				return ex.Message;
			}
			if (text.Length > 0 && double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value))
			{
				num = Math.Sign(value);
				break;
			}
		}
		return num.ToString();
	}

	public string ApplySin(string sparam)
	{
		// Formats whatever ApplyDoubleFunction returns after applying Math.Sin to the argument.
		return this.ApplyDoubleFunction(sparam, new SpreadsheetFunctions.DoubleFunction(Math.Sin)).ToString();
	}

	public string ApplySinh(string sparam)
	{
		return this.ApplyDoubleFunction(sparam, new SpreadsheetFunctions.DoubleFunction(Math.Sinh)).ToString();
	}

	public string EvaluateSkewness(string sparam)
	{
		double[] array = this.ParseNumericValues(sparam);
		int num2 = array.GetLength(0);
		// At least three values are needed because the formula divides by (n - 1) and (n - 2).
		if (num2 < 3)
		{
			return this.afpl[this.ErrorIndex];
		}
		double num5 = 0.0;
		// ComputeStdDev returns the standard deviation and passes the mean back through the out
		// parameter; both are used to standardize each value.
		double num3 = this.ComputeStdDev(array, out num5);
		double num4 = 0.0;
		for (int i = 0; i < num2; i++)
		{
			num4 += Math.Pow((array[i] - num5) / num3, 3.0);
		}
		// n / ((n - 1)(n - 2)) times the sum of cubed standardized deviations; for {1, 2, 3} the
		// cubes cancel and the result is "0".
		double num6 = (double)num2 * num4 / (double)(num2 - 1) / (double)(num2 - 2);
		return num6.ToString();
	}

	public string EvaluateEstimate(string sparam)
	{
		string[] array = this.SplitDelimitedText(sparam);
		int num = array.GetLength(0);
		// Expects exactly value, mean and deviation and returns (value - mean) / deviation, e.g.
		// 12, 10, 4 gives "0.5"; any other argument count returns afpl[afre].
		if (num == 3)
		{
			double value;
			double mean;
			double deviation;
			for (int i = 0; i < num; i++)
			{
				array[i] = this.ParseCellToken(array[i]);
			}
			if (!double.TryParse(array[0], NumberStyles.Any, null, out value))
			{
				return this.afpl[this.ErrorIndex];
			}
			if (!double.TryParse(array[1], NumberStyles.Any, null, out mean))
			{
				return this.afpl[this.ErrorIndex];
			}
			if (!double.TryParse(array[2], NumberStyles.Any, null, out deviation))
			{
				return this.afpl[this.ErrorIndex];
			}
			double result = (value - mean) / deviation;
			return result.ToString();
		}
		return this.afpl[this.afre];
	}

	public string EvaluateRegressionSlope(string sparam)
	{
		string[] array = this.SplitDelimitedText(sparam);
		int num = array.GetLength(0);
		if (num == 2)
		{
			double[] fI = this.ParseNumericValues(array[0]);
			double[] fD = this.ParseNumericValues(array[1]);
			int num2 = fD.GetLength(0);
			// More than two points are required, and both lists must have the same length.
			if (num2 <= 2 || num2 != fI.GetLength(0))
			{
				return this.afpl[this.ResultIndex];
			}
			double num3 = 0.0;
			double num4 = 0.0;
			for (int i = 0; i < num2; i++)
			{
				num3 += fD[i];
				num4 += fI[i];
			}
			num3 /= num2;
			num4 /= num2;
			double num5 = 0.0;
			double num6 = 0.0;
			for (int i = 0; i < num2; i++)
			{
				double num7 = fD[i] - num3;
				num5 += num7 * (fI[i] - num4);
				num6 += num7 * num7;
			}
			// Slope of the first list against the second: for first {2, 4, 6} and second {1, 2,
			// 3}, the means are 4 and 2, the cross sum is 4 and the squared sum is 2, so the
			// result is "2".
			return (num5 / num6).ToString();
		}
		return this.afpl[this.ResultIndex];
	}

	public string EvaluateKthSmallest(string sparam)
	{
		string[] array = this.SplitDelimitedText(sparam);
		int num = array.GetLength(0);
		if (num == 2)
		{
			string text = this.ParseCellToken(array[1]);
			double num3;
			// NumberStyles.Integer rejects fractional text such as "2.5", which then returns the
			// error entry.
			if (double.TryParse(text, NumberStyles.Integer, null, out num3))
			{
				int num2 = (int)num3;
				double[] value = this.ParseNumericValues(array[0]);
				if (num2 < 1 || num2 > value.GetLength(0))
				{
					return this.afpl[this.ErrorIndex];
				}
				// Sorts the parsed values in place in ascending order, so k = 2 on {5, 1, 3}
				// returns 3.
				Array.Sort<double>(value);
				return value[num2 - 1].ToString();
			}
			return this.afpl[this.ErrorIndex];
		}
		return this.afpl[this.ResultIndex];
	}

	public string ApplySqrt(string sparam)
	{
		return this.ApplyDoubleFunction(sparam, new SpreadsheetFunctions.DoubleFunction(Math.Sqrt)).ToString();
	}

	public string EvaluateForecast(string sparam)
	{
		string[] array = this.SplitDelimitedText(sparam);
		int num = array.GetLength(0);
		if (num == 3)
		{
			double value;
			double mean;
			double deviation = 0.0;
			double result = 0.0;
			for (int i = 0; i < num; i++)
			{
				array[i] = this.ParseCellToken(array[i]);
			}
			// The parses short-circuit, and if any of them fails the result stays 0 and "0" is
			// returned instead of an error.
			if (double.TryParse(array[0], NumberStyles.Any, null, out value) && double.TryParse(array[1], NumberStyles.Any, null, out mean) && double.TryParse(array[2], NumberStyles.Any, null, out deviation))
			{
				result = (value - mean) / deviation;
			}
			return result.ToString();
		}
		return this.afpl[this.ResultIndex];
	}

	public string SampleStandardDeviation(string sparam)
	{
		double[] array = this.ParseNumericValues(sparam);
		int num = array.GetLength(0);
		if (num < 2)
		{
			return this.afpl[this.ErrorIndex];
		}
		double mean = 0.0;
		return this.ComputeStdDev(array, out mean).ToString();
	}

	public string SampleStandardDeviationFlat(string sparam)
	{
		// Same as SampleStandardDeviation except that the values are gathered with
		// ParseNumericArgs.
		double[] array = this.ParseNumericArgs(sparam);
		int num = array.GetLength(0);
		if (num < 2)
		{
			return this.afpl[this.ErrorIndex];
		}
		double mean = 0.0;
		return this.ComputeStdDev(array, out mean).ToString();
	}

	public string PopulationStandardDeviation(string sparam)
	{
		double[] array = this.ParseNumericValues(sparam);
		int num = array.GetLength(0);
		if (num < 2)
		{
			return this.afpl[this.ErrorIndex];
		}
		double mean = 0.0;
		double num2 = this.ComputeStdDev(array, out mean);
		// Rescales the sample deviation by sqrt((n - 1) / n); a sample deviation of 2 with n = 4
		// gives about 1.732.
		return (num2 * Math.Sqrt((double)(num - 1)) / Math.Sqrt((double)num)).ToString();
	}

	public string PopulationStandardDeviationFlat(string sparam)
	{
		double[] array = this.ParseNumericArgs(sparam);
		int num = array.GetLength(0);
		if (num < 2)
		{
			return this.afpl[this.ErrorIndex];
		}
		double mean = 0.0;
		double num2 = this.ComputeStdDev(array, out mean);
		return (num2 * Math.Sqrt((double)(num - 1)) / Math.Sqrt((double)num)).ToString();
	}

	public string EvaluateCorrelation(string sparam)
	{
		string[] array = this.SplitDelimitedText(sparam);
		int num = array.GetLength(0);
		if (num == 2)
		{
			double[] fI = this.ParseNumericValues(array[0]);
			double[] fD = this.ParseNumericValues(array[1]);
			int num2 = fD.GetLength(0);
			if (num2 <= 2 || num2 != fI.GetLength(0))
			{
				return this.afpl[this.ResultIndex];
			}
			double num3 = 0.0;
			double num4 = 0.0;
			for (int i = 0; i < num2; i++)
			{
				num3 += fD[i];
				num4 += fI[i];
			}
			num3 /= num2;
			num4 /= num2;
			double num5 = 0.0;
			double num6 = 0.0;
			double num7 = 0.0;
			for (int i = 0; i < num2; i++)
			{
				double num8 = fD[i] - num3;
				double num9 = fI[i] - num4;
				num5 += num8 * num9;
				num6 += num8 * num8;
				num7 += num9 * num9;
			}
			// Computes sqrt((Syy - Sxy² / Sxx) / (n - 2)), where y is the first list; for two
			// identical lists {1, 2, 3} the residual is 0 and the result is "0".
			double result = Math.Sqrt((num7 - num5 * num5 / num6) / (num2 - 2));
			return result.ToString();
		}
		return this.afpl[this.ResultIndex];
	}

	public string SubstituteText(string sparam)
	{
		string[] array = this.SplitDelimitedText(sparam);
		if (array.Length != 3 && array.Length != 4)
		{
			return this.afpl[this.ResultIndex];
		}
		string text = this.TrimEnclosingDelimiters(this.ParseCellToken(array[0]));
		string text2 = this.TrimEnclosingDelimiters(this.ParseCellToken(array[1]));
		string text3 = this.TrimEnclosingDelimiters(this.ParseCellToken(array[2]));
		// With three arguments, every occurrence is replaced; a fourth argument picks the n-th
		// occurrence to replace.
		if (array.Length == 3)
		{
			text = text.Replace(text2, text3);
		}
		else
		{
			string s = this.ParseCellToken(array[3]);
			double num = 0.0;
			if (double.TryParse(s, NumberStyles.Integer, null, out num))
			{
				int num2 = (int)num;
				int num3 = -1;
				// Each search starts one character after the last match, so overlapping matches
				// count: in "aaa", the 2nd "aa" is found at index 1, and replacing it with "b"
				// gives "ab".
				while (num2 > 0 && (num3 = text.IndexOf(text2, num3 + 1)) > -1)
				{
					num2--;
				}
				// When n is 0 or less, or there are fewer than n matches, the text is left
				// unchanged.
				if (num2 == 0 && num3 > -1)
				{
					text = text.Substring(0, num3) + text3 + text.Substring(num3 + text2.Length);
				}
			}
		}
		// The result is always wrapped in afsh on both sides.
		return this.afsh + text + this.afsh;
	}

	public string EvaluateSum(string sparam)
	{
		double num = 0.0;
		// UnquoteText edits sparam in place before it is split into arguments.
		this.UnquoteText(ref sparam);
		string[] array = this.SplitDelimitedText(sparam);
		double value;
		string text;
		for (int i = 0; i < array.Length; i++)
		{
			string text2 = array[i];
			// An argument containing a colon is expanded as a range, and every cell in it is
			// added.
			if (text2.IndexOf(':') > -1)
			{
				string[] array2 = this.ParseCellRange(text2);
				for (int j = 0; j < array2.Length; j++)
				{
					try
					{
						text = this.ParseCellToken(array2[j]);
					}
					catch (Exception ex)
					{
						if (this.rethrowErrors && this.LastError() != null)
						{
							throw this.LastError();
						}
						return ex.Message;
					}
					// Empty or non-numeric cells are skipped without error, so a range holding 2
					// and "x" adds only 2.
					if (text.Length > 0 && double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value))
					{
						num += value;
					}
				}
			}
			else
			{
				try
				{
					text = this.ParseCellToken(text2);
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors && this.LastError() != null)
					{
						throw this.LastError();
					}
					return ex.Message;
				}
				if (text.Length > 0 && double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value))
				{
					num += value;
				}
			}
		}
		return num.ToString();
	}
}
