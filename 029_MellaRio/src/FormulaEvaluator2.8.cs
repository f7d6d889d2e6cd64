/*
 * Spreadsheet functions for a partial formula evaluator, each taking the raw argument text of one
 * call and returning its result as a string. Each method splits the text with SplitArguments, runs
 * every piece through EvaluateFormula, parses numbers with NumberStyles.Any, then combines them or
 * hands them to numeric helpers. On bad input it returns a string from ErrorMessages, not an
 * exception. ResolveReference briefly swaps the shared formulaEngine field to another sheet's
 * engine and restores it before returning a result.
 */
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable
{
	public string ComputeAnnuityValue(string A_0)
	{
		// Accepts three to five arguments in the order rate, periods, payment, then an optional
		// present value and an optional timing flag, which both default to zero.
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		if (num != 3 && num != 4 && num != 5)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		double result4 = 0.0;
		double result5 = 0.0;
		double result = 0.0;
		for (int i = 0; i < num; i++)
		{
			array[i] = EvaluateFormula(array[i]);
		}
		if (!double.TryParse(array[0], NumberStyles.Any, null, out double result2) || !double.TryParse(array[1], NumberStyles.Any, null, out double result3) || !double.TryParse(array[2], NumberStyles.Any, null, out result4))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (num > 3 && !double.TryParse(array[3], NumberStyles.Any, null, out result5))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (num > 4 && !double.TryParse(array[4], NumberStyles.Any, null, out result))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		// Any timing flag whose magnitude is above 0.5 counts as 1 (payments at the start of each
		// period); anything else counts as 0.
		if (Math.Abs(result) > 0.5)
		{
			result = 1.0;
		}
		else
		{
			result = 0.0;
		}
		double num5 = Math.Pow(1.0 + result2, result3);
		// Example: rate 0.1, periods 2, payment 100, no present value, flag 0 gives 1.1^2 = 1.21,
		// then 100 * (1 - 1.21) / 0.1 = -210.
		double num4 = result4 * (1.0 + result2 * result) * (1.0 - num5) / result2 - result5 * num5;
		return num4.ToString();
	}

	public string ComputeRate(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		double num2;
		if (num != 3 && num != 4)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		double num4 = 0.0;
		for (int i = 0; i < num; i++)
		{
			array[i] = EvaluateFormula(array[i]);
		}
		// If any of the first three values fails to parse, nothing is computed and the method
		// returns "0".
		if (double.TryParse(array[0], NumberStyles.Any, null, out double result) && double.TryParse(array[1], NumberStyles.Any, null, out double result2) && double.TryParse(array[2], NumberStyles.Any, null, out double result3))
		{
			if (num == 3)
			{
				num2 = 0.0;
			}
			else
			{
				// The fourth argument has already been evaluated, so it selects
				// IntegrateAdaptiveSimpson only when it equals TrueText exactly; otherwise
				// GammaDensity is used.
				num2 = ((array[3] == TrueText) ? 1 : 0);
			}
			if (num2 != 0.0)
			{
				num4 = IntegrateAdaptiveSimpson(result2, result3, result);
			}
			else
			{
				num4 = GammaDensity(result2, result3, result);
			}
		}
		return num4.ToString();
	}

	public string ComputePayment(string A_0)
	{
		string[] array = SplitArguments(A_0);
		int num = array.GetLength(0);
		double result;
		double result2;
		double result3;
		double result4 = 0.0;
		if (num != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		for (int i = 0; i < num; i++)
		{
			array[i] = EvaluateFormula(array[i]);
		}
		// The first value must lie strictly between 0 and 1 before SolveForBound runs. A failed
		// check leaves result4 at 0, which the next test turns into the number error.
		if (double.TryParse(array[0], NumberStyles.Any, null, out result) && result > 0.0 && result < 1.0 && double.TryParse(array[1], NumberStyles.Any, null, out result2) && double.TryParse(array[2], NumberStyles.Any, null, out result3))
		{
			result4 = SolveForBound(result, result2, result3);
		}
		if (result4 <= 0.0)
		{
			return ErrorMessages[NumberErrorIndex];
		}
		return result4.ToString();
	}

	public string ComputeLogValue(string A_0)
	{
		double result;
		// Non-numeric and non-positive inputs both fall through to the invalid-value error.
		if (double.TryParse(EvaluateFormula(A_0), NumberStyles.Any, null, out result) && result > 0.0)
		{
			result = LogGamma(result);
			return result.ToString();
		}
		return ErrorMessages[InvalidValueIndex];
	}

	public string ComputeGeometricMean(string A_0)
	{
		double num = 1.0;
		int num2 = 0;
		UnquoteName(ref A_0);
		string[] array = SplitArguments(A_0);
		foreach (string text in array)
		{
			// A colon marks a range, which ExpandRange turns into single cells. Empty or
			// non-numeric values are skipped in both branches and are not counted.
			if (text.IndexOf(':') > -1)
			{
				string[] array3 = ExpandRange(text);
				foreach (string item in array3)
				{
					string value;
					try
					{
						value = EvaluateFormula(item);
					}
					catch (Exception ex)
					{
						// A failed evaluation stops the whole mean. It rethrows the stored error
						// when propagation is on; otherwise it returns the exception message as
						// the result.
						if (propagateErrors && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out double result))
					{
						num2++;
						num *= result;
					}
				}
			}
			else
			{
				string value2;
				try
				{
					value2 = EvaluateFormula(text);
				}
				catch (Exception ex)
				{
					if (propagateErrors && GetLastError() != null)
					{
						throw GetLastError();
					}
					return ex.Message;
				}
				if (value2.Length > 0 && double.TryParse(value2, NumberStyles.Any, null, out double result2))
				{
					num2++;
					num *= result2;
				}
			}
		}
		// With no numeric values the product stays 1 and is returned as-is. Example: 2 and 8 give
		// 16^(1/2) = 4.
		if (num2 > 0)
		{
			num = Math.Pow(num, 1.0 / num2);
		}
		return num.ToString();
	}

	public string ComputeHarmonicMean(string A_0)
	{
		double num = 0.0;
		int num2 = 0;
		UnquoteName(ref A_0);
		string[] array = SplitArguments(A_0);
		foreach (string text in array)
		{
			if (text.IndexOf(':') > -1)
			{
				string[] array3 = ExpandRange(text);
				foreach (string item in array3)
				{
					string value;
					try
					{
						value = EvaluateFormula(item);
					}
					catch (Exception ex)
					{
						if (propagateErrors && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					// Zeros are skipped as well as blanks, so they neither add a reciprocal nor
					// raise the count.
					if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out double result) && result != 0.0)
					{
						num2++;
						num += 1.0 / result;
					}
				}
			}
			else
			{
				string value2;
				try
				{
					value2 = EvaluateFormula(text);
				}
				catch (Exception ex)
				{
					if (propagateErrors && GetLastError() != null)
					{
						throw GetLastError();
					}
					return ex.Message;
				}
				if (value2.Length > 0 && double.TryParse(value2, NumberStyles.Any, null, out double result2) && result2 != 0.0)
				{
					num2++;
					num += 1.0 / result2;
				}
			}
		}
		if (num2 == 0)
		{
			return num.ToString();
		}
		// The count is divided by the sum of reciprocals. For 1 and 3 the sum is 1.333…, so 2 /
		// 1.333… = 1.5. With no usable values, "0" is returned.
		num = num2 / num;
		return num.ToString();
	}

	public string ResolveReference(string A_0)
	{
		string[] array = SplitArguments(A_0);
		string text = EvaluateFormula(array[0]);
		// The lookup key is compared in upper case with delimiters removed, and cell text is
		// normalized the same way inside the loop.
		text = text.Replace(Delimiter, "").ToUpper();
		string text2 = array[1].Replace(RecordTableEnumerator.b("", 7), "");
		string text3 = EvaluateFormula(array[2]).Replace(RecordTableEnumerator.b("", 7), "");
		double result = 0.0;
		if (!double.TryParse(text3, NumberStyles.Any, null, out result))
		{
			return RecordTableEnumerator.b("", 7);
		}
		int num = (int)result;
		bool flag = true;
		// An optional fourth argument chooses the mode. TrueText, or no fourth argument, gives an
		// approximate match; anything else requires an exact match.
		if (array.GetLength(0) == 4)
		{
			flag = EvaluateFormula(array[3]) == TrueText;
		}
		bool flag2 = flag && double.TryParse(text, NumberStyles.Any, null, out result);
		int num2 = text2.IndexOf(RecordTableEnumerator.b("", 7));
		// A range with no separator is doubled into "X" + separator + "X", so one cell becomes a
		// one-cell range.
		if (num2 == -1)
		{
			text2 = text2 + RecordTableEnumerator.b("", 7) + text2;
			num2 = text2.IndexOf(RecordTableEnumerator.b("", 7));
		}
		int num3 = text2.Substring(0, num2).LastIndexOf('!');
		IFormulaEngine engine = formulaEngine;
		CalculationContext context = GetContext(formulaEngine);
		// Text before the last '!' of the start cell selects another sheet's engine from the
		// context. The saved engine is restored on both returning paths below.
		if (num3 > -1)
		{
			formulaEngine = (IFormulaEngine)context.engines[text2.Substring(0, num3 + 1)];
		}
		int num5 = ParseIndex(text2.Substring(0, num2));
		int num6 = ParseColumnIndex(text2.Substring(0, num2));
		ParseIndex(text2.Substring(num2 + 1));
		int num8 = ParseColumnIndex(text2.Substring(num2 + 1));
		string text4 = "";
		int num9 = num6;
		string text5 = "";
		double result3 = 0.0;
		// The loop scans the row of the range's start cell from its first to its last column. In
		// approximate mode it stops at the first cell greater than the key, keeping the last
		// column not greater. Example: values 10, 20, 30 with key 25 end on the 20 column.
		for (int num10 = num6; num10 <= num8; num10++)
		{
			text5 = EvaluateInEngine(formulaEngine, num5, num10).ToString().ToUpper().Replace(RecordTableEnumerator.b("", 7), "");
			if (text5 == text)
			{
				num9 = num10;
				break;
			}
			if (flag)
			{
				bool greater;
				if (flag2)
				{
					// Comparison is numeric only when the key parsed as a number; otherwise it is
					// an ordinal-culture string comparison.
					greater = double.TryParse(text5, NumberStyles.Any, null, out result3) && result3.CompareTo(result) > 0;
				}
				else
				{
					greater = text5.CompareTo(text) > 0;
				}
				if (greater)
				{
					break;
				}
			}
			num9 = num10;
		}
		if (!flag && text5 != text)
		{
			formulaEngine = engine;
			return RecordTableEnumerator.b("", 7);
		}
		// The row offset counts from 1, so an offset of 1 reads the searched row itself.
		text4 = EvaluateInEngine(formulaEngine, num + num5 - 1, num9).ToString();
		if (text4.Length > 0 && text4[0] == FormulaEngine.FormulaCharacter)
		{
			text4 = PrepareFormula(text4);
		}
		// Non-numeric text is wrapped in Delimiter so later evaluation treats it as a string
		// literal.
		if (text4.Length > 0 && text4[0] != Delimiter[0] && !double.TryParse(text4, NumberStyles.Any, null, out result))
		{
			text4 = Delimiter + text4 + Delimiter;
		}
		formulaEngine = engine;
		return text4;
	}

	public string ExtractHour(string A_0)
	{
		DateTime now = DateTime.Now;
		A_0 = EvaluateFormula(A_0);
		// A delimited value must parse as a date. Plain text is tried as a date first, then as an
		// OLE Automation serial number. If both fail, the current time is used, so 0.75 gives "18"
		// and unparseable text gives the current hour.
		if (A_0.IndexOf(Delimiter) > -1)
		{
			A_0 = A_0.Replace(Delimiter, "");
			now = DateTime.Parse(A_0);
		}
		else
		{
			try
			{
				now = DateTime.Parse(A_0);
			}
			catch
			{
				if (double.TryParse(A_0, NumberStyles.Any, null, out double result))
				{
					now = DateTime.FromOADate(result);
				}
			}
		}
		int hour = now.Hour;
		return hour.ToString();
	}
}
