/*
 * Evaluates a set of spreadsheet-style functions, each taking its raw argument text and returning
 * its result as a string. Most methods split the text with SplitArguments, resolve each piece
 * through EvaluateToken, parse numbers with double.TryParse, and return an entry of ErrorMessages
 * when the argument count or a value is unusable. The mean functions expand arguments containing
 * ':' through ExpandRangeReferences. The lookup method temporarily swaps the shared formulaEngine
 * field to reach another sheet and restores it before returning.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// FV 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculateFutureValue(string args)
	{
		// presentValue and paymentType stay 0 when the optional fourth and fifth arguments are
		// omitted.
		double rate = 0.0;
		double periods = 0.0;
		double payment = 0.0;
		double presentValue = 0.0;
		double paymentType = 0.0;
		double result = 0.0;
		string[] array = SplitArguments(args);
		int count = array.GetLength(0);
		// Only three, four or five arguments are accepted; any other count returns the
		// ErrorMessages entry at CurrentIndex2.
		if (count != 5 && count != 4 && count != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		for (int index = 0; index < count; index++)
		{
			// Each argument is resolved in place before parsing, so references and nested
			// expressions become their text values.
			array[index] = EvaluateToken(array[index]);
		}
		if (!double.TryParse(array[0], NumberStyles.Any, null, out rate)
			|| !double.TryParse(array[1], NumberStyles.Any, null, out periods)
			|| !double.TryParse(array[2], NumberStyles.Any, null, out payment))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (count != 3 && !double.TryParse(array[3], NumberStyles.Any, null, out presentValue))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (count > 4 && !double.TryParse(array[4], NumberStyles.Any, null, out paymentType))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		// Any type whose magnitude exceeds 0.5 becomes 1 and everything else becomes 0, so -1
		// becomes 1 and 0.3 becomes 0.
		if (Math.Abs(paymentType) > 0.5)
		{
			paymentType = 1.0;
		}
		else
		{
			paymentType = 0.0;
		}
		// The general formula divides by rate, so a zero rate uses the linear form instead:
		// periods 10, payment -100 and pv 0 give 1000.
		if (rate == 0.0)
		{
			result = -payment * periods - presentValue;
		}
		else
		{
			double growth = Math.Pow(1.0 + rate, periods);
			// Worked case: rate 0.1, periods 2, payment -100, pv 0 and type 0 give growth 1.21 and
			// result -100 * (1 - 1.21) / 0.1 = 210.
			result = payment * (1.0 + rate * paymentType) * (1.0 - growth) / rate - presentValue * growth;
		}
		return result.ToString();
	}

	/// <summary>
	/// GAMMADIST 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculateInterestRate(string args)
	{
		double value = 0.0;
		double alpha = 0.0;
		double beta = 0.0;
		double result = 0.0;
		string[] array = SplitArguments(args);
		int count = array.GetLength(0);
		if (count != 4 && count != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		for (int index = 0; index < count; index++)
		{
			array[index] = EvaluateToken(array[index]);
		}
		if (!double.TryParse(array[0], NumberStyles.Any, null, out value)
			|| !double.TryParse(array[1], NumberStyles.Any, null, out alpha)
			|| !double.TryParse(array[2], NumberStyles.Any, null, out beta))
		{
			// Unparsable numeric arguments return the text of 0 here rather than an error message.
			return result.ToString();
		}
		// The cumulative branch is taken only when a fourth argument exists and its evaluated text
		// equals trueText exactly.
		bool cumulative = count != 3 && array[3] == trueText;
		if (cumulative)
		{
			// The cumulative value comes from AdaptiveSimpsonIntegral called with alpha, beta and
			// the point value.
			result = AdaptiveSimpsonIntegral(alpha, beta, value);
		}
		else
		{
			result = GammaDensity(alpha, beta, value);
		}
		return result.ToString();
	}

	/// <summary>
	/// GAMMAINV 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculatePeriodicPayment(string args)
	{
		double probability = 0.0;
		double alpha = 0.0;
		double beta = 0.0;
		double result = 0.0;
		string[] array = SplitArguments(args);
		int count = array.GetLength(0);
		// Exactly three arguments are required.
		if (count != 3)
		{
			return ErrorMessages[CurrentIndex2];
		}
		for (int index = 0; index < count; index++)
		{
			array[index] = EvaluateToken(array[index]);
		}
		// The probability must lie strictly between 0 and 1; if it is out of range or any argument
		// fails to parse, result stays 0.
		if (double.TryParse(array[0], NumberStyles.Any, null, out probability)
			&& probability > 0.0
			&& probability < 1.0
			&& double.TryParse(array[1], NumberStyles.Any, null, out alpha)
			&& double.TryParse(array[2], NumberStyles.Any, null, out beta))
		{
			result = SolveIntegralBound(probability, alpha, beta);
		}
		// A non-positive result, including the 0 left by failed parsing or an out-of-range
		// probability, returns the DivideErrorIndex message.
		if (result <= 0.0)
		{
			return ErrorMessages[DivideErrorIndex];
		}
		return result.ToString();
	}

	/// <summary>
	/// GAMMALN 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculateGrowthFactor(string args)
	{
		double value = 0.0;
		// The whole argument text is one value; zero, negatives, NaN and unparsable text return
		// the ValueErrorIndex message, since !(value > 0) is also true for NaN.
		if (!double.TryParse(EvaluateToken(args), NumberStyles.Any, null, out value) || !(value > 0.0))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		value = LogGamma(value);
		return value.ToString();
	}

	/// <summary>
	/// GEOMEAN 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculateGeometricMean(string args)
	{
		// product starts at 1 and the root is skipped when count is 0, so no numeric values yield
		// 1.
		double product = 1.0;
		int count = 0;
		UnquoteText(ref args);
		string[] array = SplitArguments(args);
		foreach (string item in array)
		{
			string text;
			double number;
			// An argument containing ':' is treated as a range, and each expanded cell is
			// evaluated on its own.
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeReferences(item);
				foreach (string cell in cells)
				{
					try
					{
						text = EvaluateToken(cell);
					}
					catch (Exception ex)
					{
						// With ThrowOnError set and a last error recorded, that error is thrown;
						// otherwise the exception message becomes the function's result.
						if (ThrowOnError && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					// Empty results and non-numeric text are skipped and do not add to count.
					if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out number))
					{
						count++;
						product *= number;
					}
				}
				continue;
			}
			try
			{
				text = EvaluateToken(item);
			}
			catch (Exception ex)
			{
				if (ThrowOnError && GetLastError() != null)
				{
					throw GetLastError();
				}
				return ex.Message;
			}
			if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out number))
			{
				count++;
				product *= number;
			}
		}
		if (count > 0)
		{
			// Takes the count-th root of the product: values 2 and 8 give product 16 and 16^(1/2)
			// = 4.
			product = Math.Pow(product, 1.0 / count);
		}
		return product.ToString();
	}

	/// <summary>
	/// HARMEAN 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculateHarmonicMean(string args)
	{
		double sum = 0.0;
		int count = 0;
		UnquoteText(ref args);
		string[] array = SplitArguments(args);
		foreach (string item in array)
		{
			string text;
			double number;
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeReferences(item);
				foreach (string cell in cells)
				{
					try
					{
						text = EvaluateToken(cell);
					}
					catch (Exception ex)
					{
						if (ThrowOnError && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					// Zero values are skipped, so they neither add to count nor produce an
					// infinite reciprocal.
					if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out number) && number != 0.0)
					{
						count++;
						sum += 1.0 / number;
					}
				}
				continue;
			}
			try
			{
				text = EvaluateToken(item);
			}
			catch (Exception ex)
			{
				if (ThrowOnError && GetLastError() != null)
				{
					throw GetLastError();
				}
				return ex.Message;
			}
			if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out number) && number != 0.0)
			{
				count++;
				sum += 1.0 / number;
			}
		}
		if (count > 0)
		{
			// Divides the count by the sum of reciprocals: 1, 2 and 4 give sum 1.75 and 3 / 1.75 ≈
			// 1.714; with no usable values the result is 0.
			sum = count / sum;
		}
		return sum.ToString();
	}

	/// <summary>
	/// HLOOKUP 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string ResolveCellReference2(string args)
	{
		string[] array = SplitArguments(args);
		// Delimiter characters are removed and the text upper-cased, matching how cell text is
		// normalised in the scan.
		string lookupValue = EvaluateToken(array[0]);
		lookupValue = lookupValue.Replace(Delimiter, "").ToUpper();
		string range = array[1].Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), "");
		string indexText = EvaluateToken(array[2]).Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), "");
		double number = 0.0;
		if (!double.TryParse(indexText, NumberStyles.Any, null, out number))
		{
			return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8);
		}
		// The row index is truncated toward zero.
		int rowIndex = (int)number;
		// Approximate matching is the default when no fourth argument is given.
		bool approximate = true;
		if (array.GetLength(0) == 4)
		{
			approximate = EvaluateToken(array[3]) == trueText;
		}
		// Numeric comparison is used only in approximate mode when the lookup value parses; number
		// then holds that value for the scan.
		bool numericLookup = approximate && double.TryParse(lookupValue, NumberStyles.Any, null, out number);
		int separator = range.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8));
		if (separator == -1)
		{
			// A single reference is turned into a range whose two corners are the same cell.
			range = range + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8) + range;
			separator = range.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8));
		}
		// A '!' in the start corner marks a sheet prefix; that sheet's engine is looked up in the
		// thread's cache by the prefix including '!'.
		int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
		// The current engine is saved here and restored before the normal return.
		IFormulaEngine savedEngine = formulaEngine;
		FormulaCache cache = GetThreadContext(formulaEngine);
		if (sheetEnd > -1)
		{
			formulaEngine = (IFormulaEngine)cache.kcb[range.Substring(0, sheetEnd + 1)];
		}
		int row = ParseIndex(range.Substring(0, separator));
		int firstColumn = ColumnLetterToNumber(range.Substring(0, separator));
		// The end corner's row is discarded; the scan uses only the start corner's row.
		ParseIndex(range.Substring(separator + 1));
		int lastColumn = ColumnLetterToNumber(range.Substring(separator + 1));
		string result = "";
		int foundColumn = firstColumn;
		string cellText = "";
		double cellNumber = 0.0;
		// Scans the first row left to right; a match stops the scan, and in approximate mode so
		// does the first greater cell, keeping the previous column: cells 10, 20, 30 with lookup
		// 25 stop at 30 and keep the 20 column.
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			cellText = GetCellValue(formulaEngine, row, column).ToString().ToUpper()
				.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8), "");
			if (cellText == lookupValue)
			{
				foundColumn = column;
				break;
			}
			if (approximate)
			{
				bool greater;
				if (numericLookup)
				{
					// In numeric mode a non-numeric cell never counts as greater, so the scan
					// moves past it.
					greater = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(number) > 0;
				}
				else
				{
					greater = cellText.CompareTo(lookupValue) > 0;
				}
				if (greater)
				{
					break;
				}
			}
			foundColumn = column;
		}
		// Exact mode fails when the last cell compared did not match.
		if (!approximate && cellText != lookupValue)
		{
			result = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8);
		}
		else
		{
			// The result cell is rowIndex - 1 rows below the scanned row, so index 1 returns from
			// that row itself.
			result = GetCellValue(formulaEngine, rowIndex + row - 1, foundColumn).ToString();
			if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
			{
				// Cell text starting with FormulaEngine.FormulaCharacter is evaluated through
				// ParseFormulaOperand.
				result = ParseFormulaOperand(result);
			}
			double parsed = 0.0;
			if (result.Length > 0 && result[0] != Delimiter[0] && !double.TryParse(result, NumberStyles.Any, null, out parsed))
			{
				// Non-numeric text not already starting with Delimiter is wrapped in Delimiter on
				// both sides.
				result = Delimiter + result + Delimiter;
			}
		}
		formulaEngine = savedEngine;
		return result;
	}

	/// <summary>
	/// HOUR 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string ExtractHour(string args)
	{
		// If no parse succeeds, the hour of the current time is returned.
		DateTime date = DateTime.Now;
		args = EvaluateToken(args);
		// Delimited text is parsed as a date directly, and a failure there throws instead of
		// trying the numeric fallback.
		if (args.IndexOf(Delimiter) > -1)
		{
			args = args.Replace(Delimiter, "");
			date = DateTime.Parse(args);
		}
		else
		{
			try
			{
				date = DateTime.Parse(args);
			}
			catch
			{
				double number;
				if (double.TryParse(args, NumberStyles.Any, null, out number))
				{
					// A plain number is read as an OLE Automation date whose fraction is the time
					// of day: 0.75 gives hour 18.
					date = DateTime.FromOADate(number);
				}
			}
		}
		return date.Hour.ToString();
	}

	/// <summary>
	/// HYPGEOMDIST 函数
	/// </summary>
	/// <param name="args">公式字符串</param>
	public string CalculateInterpolation(string args)
	{
		double sampleSuccesses = 0.0;
		double sampleSize = 0.0;
		double populationSuccesses = 0.0;
		double populationSize = 0.0;
		double result = 0.0;
		string[] array = SplitArguments(args);
		int count = array.GetLength(0);
		if (count != 4)
		{
			return ErrorMessages[CurrentIndex2];
		}
		for (int index = 0; index < count; index++)
		{
			array[index] = EvaluateToken(array[index]);
		}
		// NumberStyles.Integer rejects decimals such as 2.5, which then return the text of 0.
		if (!double.TryParse(array[0], NumberStyles.Integer, null, out sampleSuccesses)
			|| !double.TryParse(array[1], NumberStyles.Integer, null, out sampleSize)
			|| !double.TryParse(array[2], NumberStyles.Integer, null, out populationSuccesses)
			|| !double.TryParse(array[3], NumberStyles.Integer, null, out populationSize))
		{
			return result.ToString();
		}
		int successes = (int)sampleSuccesses;
		int sample = (int)sampleSize;
		int populationHits = (int)populationSuccesses;
		int population = (int)populationSize;
		// Negative counts, or any count exceeding the count that bounds it, return the
		// BadRangeIndex message.
		if (successes < 0 || sample < successes || populationHits < 0 || population < populationHits
			|| successes > populationHits || sample > population)
		{
			return ErrorMessages[BadRangeIndex];
		}
		// Multiplies ComputeCombination for the successes and for the non-successes, then divides
		// by ComputeCombination of sample and population, always passing the smaller count first.
		result = ComputeCombination(successes, populationHits) * ComputeCombination(sample - successes, population - populationHits) / ComputeCombination(sample, population);
		return result.ToString();
	}
}
