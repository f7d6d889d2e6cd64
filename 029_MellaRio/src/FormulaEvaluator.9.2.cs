/*
 * Spreadsheet-style worksheet functions for the formula evaluator: financial (periodic payment
 * parts, iterated rate of return, linear-interest terms), statistical (kurtosis, k-th largest),
 * type tests, text length and truncation, and logarithms. Most take the raw argument text, break
 * it with SplitArguments on the list separator, resolve each piece through EvaluateToken, parse it
 * with double.TryParse and return the result as a string. Wrong argument counts return
 * ErrorMessages[CurrentIndex2], and unparsable values return ErrorMessages[ValueErrorIndex].
 * Boolean results are the shared trueText and falseText strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Returns the payment part of a given period for an investment with constant payments and a constant interest rate.
	/// </summary>
	public string CalculateBondPrice(string nums)
	{
		string[] strNums = SplitArguments(nums);
		int count = strNums.GetLength(0);
		// Four arguments are rate, period, period count and present value. A fifth adds the future
		// value and a sixth the payment timing; missing ones stay 0.
		if (count != 6 && count != 5 && count != 4)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double pv = 0.0;
		double fv = 0.0;
		double type = 0.0;
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			// All arguments are evaluated before any parsing, so a reference or nested formula in
			// any slot becomes a literal first.
			strNums[i] = EvaluateToken(strNums[i]);
		}
		double rate = 0.0;
		if (!double.TryParse(strNums[0], NumberStyles.Any, null, out rate))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double period = 0.0;
		if (!double.TryParse(strNums[1], NumberStyles.Any, null, out period))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double nloop = 0.0;
		if (!double.TryParse(strNums[2], NumberStyles.Any, null, out nloop))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(strNums[3], NumberStyles.Any, null, out pv))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (count > 4)
		{
			if (!double.TryParse(strNums[4], NumberStyles.Any, null, out fv))
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		if (count > 5)
		{
			if (!double.TryParse(strNums[5], NumberStyles.Any, null, out type))
			{
				return ErrorMessages[ValueErrorIndex];
			}
		}
		// Timing is reduced to 0 or 1 by magnitude, for example 0.7 or -0.9 become 1 and 0.3
		// becomes 0.
		if (Math.Abs(type) > 0.5)
		{
			type = 1.0;
		}
		else
		{
			type = 0.0;
		}

		double powTotal = Math.Pow(1 + rate, nloop);
		double powPeriod = Math.Pow(1 + rate, period);
		// Constant payment for the whole term. powTotal is the growth factor over nloop periods,
		// and (1 + rate * type) shifts payments to the start of each period when type is 1.
		double pmt = rate * (fv + pv * powTotal) / ((1 + rate * type) * (1 - powTotal));
		double valueAtPeriod = pmt * (1 + rate * type) * (1 - powPeriod) / rate - pv * powPeriod;
		double powPrevious = Math.Pow(1 + rate, period - 1);
		double valueAtPrevious = pmt * (1 + rate * type) * (1 - powPrevious) / rate - pv * powPrevious;
		// The value at the end of the requested period and the value one period earlier come from
		// the same closed form, and their difference is combined with the payment to give the
		// result.
		result = pmt - valueAtPrevious + valueAtPeriod;
		return result.ToString();
	}

	/// <summary>
	/// Returns the internal rate of return for a series of cash flows, found by iteration from a guess.
	/// </summary>
	public string CalculateRate(string nums)
	{
		string[] strNums = SplitArguments(nums);
		int count = strNums.GetLength(0);
		if (count != 1 && count != 2)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double guess = 0.1;
		string strRange = strNums[0];
		if (count == 2)
		{
			// A guess that fails to parse still overwrites guess, because TryParse sets its output
			// to 0 on failure.
			double.TryParse(EvaluateToken(strNums[1]), NumberStyles.Any, null, out guess);
		}

		// The first argument is expanded into one string per cell. Cells that do not parse keep
		// the default 0 in datas, so their position in the cash-flow sequence is preserved.
		strNums = ExpandRangeReferences(strRange);
		count = strNums.GetLength(0);
		double[] datas = new double[count];
		int j = 0;
		foreach (string strData in strNums)
		{
			double data;
			if (double.TryParse(EvaluateToken(strData), NumberStyles.Any, null, out data))
			{
				datas[j] = data;
			}
			j++;
		}

		int iteration = 0;
		// Newton iteration with at most 20 steps. Flow k is discounted by |1 + guess|^(k+1). The
		// derivative sums (k+1) times the flow over one higher power.
		while (iteration < 20)
		{
			double delta = 0.0;
			double derivative = 0.0;
			double factor = Math.Abs(guess + 1.0);
			double discount = factor;
			for (int k = 0; k < count; k++)
			{
				delta += datas[k] / discount;
				discount *= factor;
				derivative += (k + 1) * datas[k] / discount;
			}
			delta /= derivative;
			// The step counts as converged when it is below 1e-5 relative to the current guess. If
			// 20 steps pass without that, a value error is returned.
			if (Math.Abs(delta / guess) < 1e-05)
			{
				guess += delta;
				return guess.ToString();
			}
			guess += delta;
			iteration++;
		}
		return ErrorMessages[ValueErrorIndex];
	}

	public string IsBlankText(string str)
	{
		// Only text that evaluates to exactly empty counts as blank.
		if (EvaluateToken(str).Equals(string.Empty))
		{
			return trueText;
		}
		else
		{
			return falseText;
		}
	}

	public string ClassifyPrefix(string str)
	{
		// The value is upper-cased and every delimiter is stripped before the prefix tests, so
		// quoting does not affect the match.
		str = EvaluateToken(str).ToUpper().Replace(Delimiter, "");
		if (str.StartsWith(CellsColor.b("", 0))
			|| str.StartsWith(CellsColor.b("", 0))
			|| str.StartsWith(CellsColor.b("", 0))
			|| str.StartsWith(CellsColor.b("", 0))
			|| str.StartsWith(CellsColor.b("", 0))
			|| str.StartsWith(CellsColor.b("", 0)))
		{
			// One of the accepted prefixes is then singled out to return falseText even though it
			// passed the first test.
			if (str.StartsWith(CellsColor.b("", 0)))
			{
				return falseText;
			}
			return trueText;
		}
		return falseText;
	}

	public string NormalizeLogical(string str)
	{
		// Evaluation is skipped for empty input and for input that already starts with the tested
		// prefix, so such text is matched as written.
		if (str.Length > 0 && !str.StartsWith(CellsColor.b("", 19)))
		{
			str = EvaluateToken(str);
		}
		str = str.ToUpper().Replace(Delimiter, "");
		if (str.StartsWith(CellsColor.b("", 19))
			|| str.StartsWith(CellsColor.b("", 19))
			|| str.StartsWith(CellsColor.b("", 19))
			|| str.StartsWith(CellsColor.b("", 19))
			|| str.StartsWith(CellsColor.b("", 19))
			|| str.StartsWith(CellsColor.b("", 19)))
		{
			return trueText;
		}
		return falseText;
	}

	public string ConvertToBoolean(string str)
	{
		str = EvaluateToken(str).ToUpper();
		// True whenever the upper-cased value equals either logical text, meaning the argument is
		// itself a logical value.
		if (str == falseText || str == trueText)
		{
			return trueText;
		}
		return falseText;
	}

	public string CheckPrefixMatch(string str)
	{
		str = EvaluateToken(str).ToUpper();
		if (str.StartsWith(CellsColor.b("", 8)))
		{
			return trueText;
		}
		return falseText;
	}

	public string NegateLogical(string str)
	{
		// Exact inverse of IsNonNumeric, so empty input yields trueText here.
		if (IsNonNumeric(str) == trueText)
		{
			return falseText;
		}
		return trueText;
	}

	public string IsNumeric2(string str)
	{
		str = EvaluateToken(str);
		double data;
		// NumberStyles.Any with a null provider parses using the current culture's number format.
		if (double.TryParse(str, NumberStyles.Any, null, out data))
		{
			return trueText;
		}
		return falseText;
	}

	/// <summary>
	/// Returns the interest paid during a given period of an investment.
	/// </summary>
	public string CalculateDepreciation(string nums)
	{
		string[] strNums = SplitArguments(nums);
		int count = strNums.GetLength(0);
		if (count != 4)
		{
			return ErrorMessages[CurrentIndex2];
		}
		double pv = 0.0;
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			strNums[i] = EvaluateToken(strNums[i]);
		}
		double rate = 0.0;
		if (!double.TryParse(strNums[0], NumberStyles.Any, null, out rate))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double period = 0.0;
		if (!double.TryParse(strNums[1], NumberStyles.Any, null, out period))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double nloop = 0.0;
		if (!double.TryParse(strNums[2], NumberStyles.Any, null, out nloop))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (!double.TryParse(strNums[3], NumberStyles.Any, null, out pv))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		// Interest for the given period assuming principal is repaid in equal parts. For example,
		// rate 0.1, period 1, count 4 and pv 1000 gives -0.1 * 1000 * 3 / 4 = -75.
		result = -rate * pv * (nloop - period) / nloop;
		return result.ToString();
	}

	public string IsNonNumeric(string str)
	{
		string strData = EvaluateToken(str);
		// Empty values are reported as not non-numeric, which is false, and so are numbers. Only
		// non-empty text that fails to parse gives true.
		if (strData.Length <= 0)
		{
			return falseText;
		}
		double data;
		if (double.TryParse(strData, NumberStyles.Any, null, out data))
		{
			return falseText;
		}
		return trueText;
	}

	/// <summary>
	/// Returns the kurtosis of a data set.
	/// </summary>
	public string CalculateKurtosis(string nums)
	{
		double[] datas = ParseNumericValues(nums);
		int count = datas.GetLength(0);
		// At least four values are needed, because the formula divides by (n-1)(n-2)(n-3).
		if (count <= 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		// The squared sample variance feeds the denominator of the bias-corrected excess-kurtosis
		// formula below.
		double variance2 = Math.Pow(ComputeSampleVariance(datas), 2.0);
		double avg = 0.0;
		for (int i = 0; i < count; i++)
		{
			avg += datas[i];
		}
		avg /= count;
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			result += Math.Pow(datas[i] - avg, 4.0);
		}
		result = count * (count + 1) / ((count - 1) * (count - 2) * (count - 3) * variance2) * result - 3.0 * (count - 1) * (count - 1) / ((count - 2) * (count - 3));
		return result.ToString();
	}

	/// <summary>
	/// Returns the k-th largest value of a data set.
	/// </summary>
	public string CalculatePercentile(string nums)
	{
		string[] strArray = SplitArguments(nums);
		int i = strArray.GetLength(0);
		if (i != 2)
		{
			return ErrorMessages[CurrentIndex2];
		}
		string strRank = EvaluateToken(strArray[1]);
		double rate;
		// NumberStyles.Integer rejects fractional ranks such as 2.5 as a value error.
		if (!double.TryParse(strRank, NumberStyles.Integer, null, out rate))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		int avgRate = (int)rate;
		double[] datas = ParseNumericValues(strArray[0]);
		i = datas.GetLength(0);
		if (avgRate < 1 || avgRate > i)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		Array.Sort<double>(datas);
		// After an ascending sort, the k-th largest value is at index n - k. For {3, 1, 5} and k =
		// 1, this sorts to {1, 3, 5} and returns index 2, which is 5.
		return datas[i - avgRate].ToString();
	}

	public string TrimTrailingDelimiter(string nums)
	{
		string[] strNums = SplitArguments(nums);
		int count = strNums.GetLength(0);
		if (count != 1 && count != 2)
		{
			return ErrorMessages[CurrentIndex2];
		}
		string text = strNums[0];
		text = EvaluateToken(text);
		bool quoted = text.StartsWith(Delimiter) && text.EndsWith(Delimiter);
		string strLength;
		if (count == 2)
		{
			strLength = strNums[1];
		}
		else
		{
			// Without a second argument, a fixed default length text is used.
			strLength = CellsColor.b("", 1);
		}
		strLength = ParseFormula(strLength);
		// The result of ParseFormula must be integer text for int.Parse. When the text is wrapped
		// in delimiters, one extra character is kept to cover the opening delimiter.
		int length = int.Parse(strLength) + (quoted ? 1 : 0);
		if (text.Length < length)
		{
			length = text.Length;
		}
		text = text.Substring(0, length);
		// The closing delimiter is put back after truncation. For a delimited abcd truncated to 3,
		// this keeps the delimiter plus abc and then appends the delimiter.
		if (quoted && !text.EndsWith(Delimiter))
		{
			text += Delimiter;
		}
		return text;
	}

	public string[] SplitArguments(string nums)
	{
		// Without any delimiter, the text is split directly on the culture's list separator.
		if (nums.IndexOf(Delimiter) == -1)
		{
			return nums.Split(new char[] { GetListSeparator() });
		}
		// nums is passed by ref and altered by ExtractReplacements before splitting. Each
		// resulting part is then restored with the same replacement table.
		Hashtable replacements = ExtractReplacements(ref nums);
		string[] parts = nums.Split(new char[] { GetListSeparator() });
		List<string> result = new List<string>();
		foreach (string part in parts)
		{
			string item = part;
			ApplyReplacements(ref item, replacements);
			result.Add(item);
		}
		return result.ToArray();
	}

	public string CountTrimmedLength(string nums)
	{
		string[] strNums = SplitArguments(nums);
		int count = strNums.GetLength(0);
		if (count != 1)
		{
			return ErrorMessages[CurrentIndex2];
		}
		string text = strNums[0];
		text = EvaluateToken(text);
		bool quoted = text.StartsWith(Delimiter) && text.EndsWith(Delimiter);
		int length;
		if (quoted)
		{
			// The two enclosing delimiters are excluded from the count, so a delimited ab counts
			// as 2.
			length = text.Length - 2;
		}
		else
		{
			length = text.Length;
		}
		return length.ToString();
	}

	/// <summary>
	/// Returns the natural logarithm of a number.
	/// </summary>
	public string CalculateNaturalLog(string str)
	{
		return this.EvaluateOperand(str, new DoubleFunction(Math.Log)).ToString();
	}

	/// <summary>
	/// Returns the logarithm of a number to the given base.
	/// </summary>
	public string CalculateLogWithBase(string nums)
	{
		string[] strNums = SplitArguments(nums);
		int count = strNums.GetLength(0);
		if (count > 2)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double number = 0.0;
		double logBase = 0.0;
		// With two arguments that both parse, the change-of-base rule applies. For example, 8 and
		// 2 give log10(8) / log10(2) = 3.
		if (count == 2
			&& double.TryParse(EvaluateToken(strNums[0]), NumberStyles.Any, null, out number)
			&& double.TryParse(EvaluateToken(strNums[1]), NumberStyles.Any, null, out logBase))
		{
			double result = Math.Log10(number) / Math.Log10(logBase);
			return result.ToString();
		}
		// One argument, or a pair that fails to parse, falls back to evaluating the whole argument
		// text with base 10.
		return this.EvaluateOperand(nums, new DoubleFunction(Math.Log10)).ToString();
	}

	/// <summary>
	/// Returns the base-10 logarithm of a number.
	/// </summary>
	public string CalculateLog10(string str)
	{
		return this.EvaluateOperand(str, new DoubleFunction(Math.Log10)).ToString();
	}
}
