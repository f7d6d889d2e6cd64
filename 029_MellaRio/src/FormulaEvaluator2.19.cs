/*
 * Implements spreadsheet-style functions that each take a raw argument string: a horizontal
 * lookup, weekday and year extraction from day serials, the Weibull distribution, a rate solver
 * over dated cash flows and a tail probability, plus a wrapping counter, a binomial search helper,
 * an F-density term and disposal. The formula functions split arguments with SplitArguments,
 * evaluate each through EvaluateFormula and parse numbers with the current culture. They return
 * results as strings and report failure as "", "0" or an ErrorMessages entry. ResolveReference3
 * swaps the shared formulaEngine field for another sheet's engine and restores it before
 * returning.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;


internal partial class FormulaEvaluator2 : System.IDisposable
{
	#region Methods

	/// <summary>
	/// Finds the first argument in the top row of the range and returns the cell rowIndex rows
	/// down, where rowIndex 1 is the top row itself. In exact mode (fourth argument not TrueText)
	/// the scan runs until a cell equals the lookup value and returns "" if none does. In
	/// approximate mode it stops before the first cell greater than the lookup value.
	/// </summary>
	public string ResolveReference3(string formula)
	{
		string[] paras = SplitArguments(formula);
		string lookupValue = EvaluateFormula(paras[0]);
		lookupValue = lookupValue.Replace(Delimiter, "").ToUpper();
		string range = paras[1].Replace(@"""", "");
		string rowIndexText = EvaluateFormula(paras[2]).Replace(@"""", "");
		double number = 0;
		if (!double.TryParse(rowIndexText, NumberStyles.Any, null, out number))
		{
			return "";
		}
		if (rowIndexText == @"""")
		{
			return "";
		}
		int rowIndex = (int)number;
		bool approximate = true;
		if (paras.GetLength(0) == 4)
		{
			approximate = EvaluateFormula(paras[3]) == TrueText;
		}
		double lookupNumber = number;
		bool hasNumericValue = false;
		if (approximate)
		{
			hasNumericValue = double.TryParse(lookupValue, NumberStyles.Any, null, out lookupNumber);
		}
		int findSignIndex = range.IndexOf(@"""");
		if (findSignIndex == -1)
		{
			range = range + @"""" + range;
			findSignIndex = range.IndexOf(@"""");
		}

		// A prefix ending in '!' selects that sheet's engine from the context's engines table,
		// keyed by the prefix including the '!'. tmpEngine keeps the caller's engine so it can be
		// put back at the end.
		int index = range.Substring(0, findSignIndex).LastIndexOf('!');
		IFormulaEngine tmpEngine = this.formulaEngine;
		CalculationContext dic = GetContext(this.formulaEngine);
		if (index > -1)
		{
			this.formulaEngine = (IFormulaEngine)dic.engines[range.Substring(0, index + 1)];
		}
		int leftRange = ParseIndex(range.Substring(0, findSignIndex));
		int topRange = ParseRowIndex(range.Substring(0, findSignIndex));
		int rightRange = ParseIndex(range.Substring(findSignIndex + 1));
		ParseRowIndex(range.Substring(findSignIndex + 1));
		string result = "";
		int foundColumn = leftRange;
		string currentValue = "";
		double currentNumber = 0;
		for (int i = leftRange; i <= rightRange; i++)
		{
			// Cells are uppercased and stripped of quotes so they compare case-insensitively with
			// lookupValue, which was uppercased and stripped of Delimiter.
			currentValue = EvaluateInEngine(this.formulaEngine, i, topRange).ToString().ToUpper().Replace(@"""", "");
			if (currentValue != lookupValue)
			{
				bool isGreater = false;
				if (approximate)
				{
					// When the lookup value is numeric, cells that do not parse count as not
					// greater, so the scan moves past them. A non-numeric lookup uses
					// culture-sensitive string comparison.
					if (hasNumericValue)
					{
						if (double.TryParse(currentValue, NumberStyles.Any, null, out currentNumber))
						{
							isGreater = currentNumber.CompareTo(lookupNumber) > 0;
						}
					}
					else
					{
						isGreater = currentValue.CompareTo(lookupValue) > 0;
					}
				}
				if (!isGreater)
				{
					foundColumn = i;
					continue;
				}
			}
			if (currentValue.ToUpper() == lookupValue)
			{
				foundColumn = i;
			}
			break;
		}

		// Example: looking up 25 approximately over 10, 20, 30 sets foundColumn on 10, then 20,
		// and breaks at 30, so the result comes from the column holding 20.
		if (approximate || currentValue == lookupValue)
		{
			result = EvaluateInEngine(this.formulaEngine, foundColumn, rowIndex + topRange - 1).ToString();
			// Formula text is passed through PrepareFormula. Non-numeric text is wrapped in
			// Delimiter so it stays a string literal for the caller.
			if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
			{
				result = PrepareFormula(result);
			}
			if (result.Length > 0 && result[0] != Delimiter[0] && !double.TryParse(result, NumberStyles.Any, null, out number))
			{
				result = Delimiter + result + Delimiter;
			}
		}
		else
		{
			result = "";
		}
		this.formulaEngine = tmpEngine;
		return result;
	}
	/// <summary>
	/// With returnType 1, Sunday is 1 and Saturday 7. Any other type maps Monday to 1 and Sunday to
	/// 7, and type 3 then subtracts one, giving Monday 0 to Sunday 6. The serial is truncated to an
	/// int, and unparseable arguments yield "0".
	/// </summary>
	public string GetWeekday(string formula)
	{
		string[] paras = SplitArguments(formula);
		int paraNum = paras.GetLength(0);
		if (paraNum != 1 && paraNum != 2)
		{
			return ErrorMessages[DefaultErrorIndex];
		}

		double date = 0;
		double returnType = 1;
		double num = 0;
		if (!double.TryParse(EvaluateFormula(paras[0]), NumberStyles.Any, null, out date))
		{
			return num + "";
		}
		if (paraNum == 2 && !double.TryParse(EvaluateFormula(paras[1]), NumberStyles.Any, null, out returnType))
		{
			return num + "";
		}
		DateTime day = DateFromSerial((int)date);
		num = (int)day.DayOfWeek;
		if (returnType == 1)
		{
			num++;
		}
		else
		{
			if (num == 0)
			{
				num = 7;
			}
			if (returnType == 3)
			{
				num--;
			}
		}
		return num + "";
	} 
    /// <summary>
    /// Takes x, shape alpha and scale beta. A fourth argument equal to TrueText gives the CDF
    /// 1-exp(-(x/beta)^alpha); otherwise it gives the density. Example: x=1, alpha=1, beta=1
    /// cumulative gives about 0.632. Arguments are not range-checked.
    /// </summary>
    public string WeibullDistribution(string formula)
    {
        string[] paras = SplitArguments(formula);
		int numPara = paras.GetLength(0);
		if (numPara != 4 && numPara != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}

		bool cumulative = false;
		double y = 0;
		for (int i = 0; i < numPara; i++)
		{
			paras[i] = EvaluateFormula(paras[i]);
		}

		double x;
		double alpha;
		double beta;
		if (!double.TryParse(paras[0], NumberStyles.Any, null, out x)
			|| !double.TryParse(paras[1], NumberStyles.Any, null, out alpha)
			|| !double.TryParse(paras[2], NumberStyles.Any, null, out beta))
		{
			return y + "";
		}
		if (numPara == 4)
		{
			cumulative = paras[3] == TrueText;
		}

		if (cumulative)
		{
			y = 1 - Math.Exp(-Math.Pow(x / beta, alpha));
		}
		else
		{
			y = alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1) * Math.Exp(-Math.Pow(x / beta, alpha));
		}
		return y + "";
	}
	/// <summary>
	/// Uses Newton iteration to find the rate r at which sum(value_i·(1+r)^((d0−d_i)/365)) is zero.
	/// It starts from 0.1 or the third argument and runs at most 100 steps, returning "" if no step
	/// drops below 1e-6. The values need both a positive and a negative entry, one date per value
	/// and no date before the first.
	/// </summary>
	public string ComputeBondYield2(string formula)
	{
		string[] paras = SplitArguments(formula);
		int parNum = paras.GetLength(0);
		if (parNum != 2 && parNum != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}

		double rate = 0.1;
		string valuesPara = paras[0];
		if (parNum == 3)
		{
			// An unparseable third argument sets the starting guess to 0, because TryParse resets
			// its out value.
			double.TryParse(EvaluateFormula(paras[2]), NumberStyles.Any, null, out rate);
		}

		string[] V = ExpandRange(valuesPara);
		int length = V.GetLength(0);
		double[] L = new double[length];
		int positiveCount = 0;
		int negativeCount = 0;
		int i = 0;
		foreach (string cell in V)
		{
			double value;
			// A cell that fails to parse stays 0 in L and counts as neither positive nor negative.
			if (double.TryParse(EvaluateFormula(cell), NumberStyles.Any, null, out value))
			{
				L[i] = value;
			}
			if (value < 0)
			{
				negativeCount++;
			}
			else if (value > 0)
			{
				positiveCount++;
			}
			i++;
		}
		if (positiveCount == 0 || negativeCount == 0)
		{
			return "";
		}

		string[] dates = ExpandRange(paras[1]);
		if (dates.GetLength(0) != length)
		{
			return "";
		}
		int[] serials = new int[length];
		i = 0;
		foreach (string cell in dates)
		{
			string dateText = EvaluateFormula(cell);
			int serial;
			// Dates may be integer serials or date text, which is converted through
			// SerialFromDateTime.
			bool isNumber = int.TryParse(dateText, out serial);
			DateTime date;
			if (isNumber)
			{
				serials[i] = serial;
			}
			else if (DateTime.TryParse(dateText, out date))
			{
				serials[i] = (int)SerialFromDateTime(date);
			}
			else
			{
				return "";
			}
			if (serials[i] < serials[0])
			{
				return "";
			}
			i++;
		}

		for (int cnt = 0; cnt < 100; cnt++)
		{
			double finalValue = 0;
			double fianlOrder = 0;
			double x = rate + 1;
			for (i = 0; i < length; i++)
			{
				double years = (serials[0] - serials[i]) / 365d;
				double powerL = Math.Pow(x, years);
				finalValue += L[i] * powerL;
				// fianlOrder is the derivative of finalValue with respect to x, because d/dx
				// x^years = years·x^(years−1). Since x = rate + 1, that derivative also applies to
				// rate.
				fianlOrder += L[i] * years * powerL / x;
			}
			double step = finalValue / fianlOrder;
			rate -= step;
			if (Math.Abs(step) < 0.000001)
			{
				return rate + "";
			}
		}
		return "";
	}
	/// <summary>
	/// Sigma defaults to the sample's standard deviation and may be overridden by the third
	/// argument. The method computes z = (mean − x)/(sigma/√n), passes z with 0 and 1 to
	/// AdaptiveSimpsonIntegral and returns one minus its result.
	/// </summary>
	public string ComputeTailProbability(string formula)
	{
		string[] paras = SplitArguments(formula);
		int arrLength = paras.GetLength(0);
		if (arrLength != 2 && arrLength != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}

		string valueText = EvaluateFormula(paras[1]);
		double x;
		if (!double.TryParse(valueText, NumberStyles.Any, null, out x))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		double[] arr = ParseNumericValues(paras[0]);
		double mean;
		double sigma = ComputeStdDev(arr, out mean);
		if (arrLength == 3)
		{
			double.TryParse(EvaluateFormula(paras[2]), NumberStyles.Any, null, out sigma);
		}
		double result = 1 - AdaptiveSimpsonIntegral((mean - x) / (sigma / Math.Sqrt(arr.GetLength(0))), 0, 1);
		return result + "";
	}

	/// <summary>
	/// Date text with Delimiter removed is tried first, then a numeric serial. Serials below 1 give
	/// 1900, and non-numeric input gives the invalid-value error.
	/// </summary>
	public string GetYear(string formula)
	{
		string text = EvaluateFormula(formula);
		double year = 1;
		DateTime date;
		if (DateTime.TryParse(text.Replace(Delimiter, ""), out date))
		{
			year = date.Year;
			return year + "";
		}
		double price;
		if (!double.TryParse(EvaluateFormula(formula), NumberStyles.Any, null, out price))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (price < 1)
		{
			year = 1900;
		}
		else
		{
			date = DateFromSerial((int)price);
			year = date.Year;
		}
		return year + "";
	}
	/// <summary>
	/// Returns the current count, then increments it. At int.MaxValue the count wraps to
	/// int.MinValue first, so the increment never overflows.
	/// </summary>
	public static int NextSequenceValue()
	{
		if (RegistrationCount == int.MaxValue)
		{
			RegistrationCount = int.MinValue;
		}
		return RegistrationCount++;
	}


	/// <summary>
	/// Starts at trials and moves by a step that roughly halves each pass but never falls below 1.
	/// It returns k where SumBinomialTerms at k is at least alpha and at k−1 is below it. It
	/// returns int.MaxValue on NaN and otherwise stops at either bound.
	/// </summary>
	private int SearchPeriods(int trials, double probability, double alpha)
	{
		int start = trials;
		int maxStep = trials;
		double b = 1;
		double f = 1;
		while (true)
		{
			maxStep = maxStep / 2 + 1;
			if (b >= alpha)
			{
				f = SumBinomialTerms(trials, start - 1, probability);
				if (double.IsNaN(f))
				{
					return int.MaxValue;
				}
				if (f < alpha && f > 0)
				{
					return start;
				}
				start -= maxStep;
			}
			else
			{
				f = SumBinomialTerms(trials, start + 1, probability);
				if (f >= alpha)
				{
					start++;
					return start;
				}
				start += maxStep;
			}
			b = SumBinomialTerms(trials, start, probability);
			if (start >= trials || start <= 0)
			{
				return start;
			}
		}
	}

	/// <summary>
	/// Unsubscribes from formulaEngine, which must still be the engine subscribed at setup.
	/// ResolveReference3 restores that field for this reason.
	/// </summary>
	public void Dispose()
	{
		formulaEngine.CaculateValueChanged -= new ValueChangedEventHandler(this.OnValueChanged);
		GetNamedRanges().Clear();
		cache = null;
	}

	/// <summary>
	/// Computes the F-distribution density without its normalizing constant: x^((d1−2)/2) / (1 +
	/// d1·x/d2)^((d1+d2)/2).
	/// </summary>
	private double FDistributionDensity(double x, int degreesOfFreedom1, int degreesOfFreedom2)
	{
		return Math.Pow(x, (degreesOfFreedom1 - 2) / 2d) / Math.Pow(1d + degreesOfFreedom1 * x / degreesOfFreedom2, (degreesOfFreedom1 + degreesOfFreedom2) / 2d);
	}


	#endregion Methods 
}
