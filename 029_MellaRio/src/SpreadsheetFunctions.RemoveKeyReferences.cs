/*
 * Evaluates spreadsheet functions from string arguments, parses column letters from cell
 * references, and removes a key from two linked name tables. Each evaluator splits its arguments
 * with SplitDelimitedText, expands any part containing ':' with ParseCellRange, and resolves every
 * token through ParseCellToken before computing the result as a string. Bad input returns text
 * from afpl or an exception message. When rethrowErrors is set and LastError() is non-null, that
 * error is thrown instead. RemoveKeyReferences keeps GetRowNames, which maps a key to its cell
 * names, and GetCellNames, which maps a cell name to a list of keys, in step.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable 
{
    /// <summary>
    /// Walks the cell names under key and removes key from each cell's key list, dropping a cell
    /// entry once its list is empty. An unknown key returns without changes.
    /// </summary>
    internal void RemoveKeyReferences(string key)
	{
		string cellName;
		Hashtable hashtable = (Hashtable)GetRowNames()[key];
		if (hashtable != null)
		{
			ArrayList arrayList;
			IEnumerator enumerator = hashtable.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					cellName = current as string;
					arrayList = GetCellNames()[cellName] as ArrayList;
					arrayList.Remove(key);
					if (arrayList.Count == 0)
					{
						GetCellNames().Remove(cellName);
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			// The row entry is removed only after the loop, because its inner table supplies the
			// cell names being visited.
			GetRowNames().Remove(key);
		}
	}
	
    internal void ClearError()
	{
		lastError = null;
	}
	
	/// <summary>
	/// Returns a 1-based base-26 column number from the leading letters after upper-casing, e.g.
	/// "ab12" gives A=1, then 1*26+2=28. Throws when no letters follow the optional prefix.
	/// </summary>
	internal int ParseColumnIndex(string reference)
	{
		int i = 0;
		int column = 0;
		reference = reference.ToUpper(CultureInfo.InvariantCulture);
		// A prefix written as "!...!" is skipped up to and past its closing '!' before letters are
		// read.
		if (i < reference.Length && reference[i] == '!')
		{
			i++;
			for (; i < reference.Length && reference[i] != '!'; i++)
			{
			}
			i++;
		}
		for (; i < reference.Length && Char.IsLetter(reference[i]); i++)
		{
			column = column * 26 + (int)reference[i] - 65 + 1;
		}
		if (column == 0)
		{
			throw new ArgumentException(afpl[afoa]);
		}
		return column;
	}
	
	/// <summary>
	/// Computes the binomial coefficient C(total, chosen) as (chosen+1)...total divided by
	/// (total-chosen)!, using doubles so large products do not overflow int. For chosen=2, total=5
	/// this gives 60/6=10. When chosen &gt;= total both loops are empty and the result is 1.
	/// </summary>
	private double Combination(int chosen, int total)
	{
		double numerator = 1.0;
		double denominator = 1.0;
		for (int i = chosen + 1; i <= total; i++)
		{
			numerator *= (double)i;
		}
		
		for (int j = 2; j <= total - chosen; j++)
		{
			denominator *= (double)j;
		}
		return numerator / denominator;
	}
	
	/// <summary>
	/// Parsing and error handling are left to ApplyDoubleFunction, which applies the given Math
	/// delegate.
	/// </summary>
	public string EvaluateAbs(string argument)
	{
		return ApplyDoubleFunction(argument, new DoubleFunction(Math.Abs)).ToString();
	}
	
	public string EvaluateAcos(string argument)
	{
		return ApplyDoubleFunction(argument, new DoubleFunction(Math.Acos)).ToString();
	}
	
	public string EvaluateAcosh(string argument)
	{
		double number;
		if (!double.TryParse(ParseCellToken(argument), NumberStyles.Any, null, out number))
		{
			return afpl[ErrorIndex];
		}
		// The negated comparison also rejects NaN as well as values below 1.
		if (!(number >= 1.0))
		{
			return afpl[ErrorIndex];
		}
		// Uses acosh(x) = ln(x + sqrt(x^2 - 1)), so x=1 gives 0.
		number = Math.Log(number + Math.Sqrt(number * number - 1.0));
		return number.ToString();
	}

	/// <summary>
	/// Every argument is evaluated with no early exit, so a failing reference is still reported
	/// after a false value has been seen.
	/// </summary>
	public string EvaluateAnd(string arguments)
	{
		bool result = true;
		double number;
		UnquoteText(ref arguments);
		string[] parts = SplitDelimitedText(arguments);
		foreach (string part in parts)
		{
			if (part.IndexOf(':') > -1)
			{
				string[] cells = ParseCellRange(part);
				for (int j = 0; j < cells.Length; j++)
				{
					string value;
					try
					{
						value = ParseCellToken(cells[j]);
					}
					catch (Exception ex)
					{
						if (!rethrowErrors || LastError() == null)
						{
							return ex.Message;
						}
						throw LastError();
					}
					if (value.Equals(string.Empty))
					{
						// An empty cell inside a range adds bool.Parse(TrueText), so whether it
						// counts as true depends on TrueText parsing as true.
						result &= bool.Parse(TrueText);
					}
					else
					{
						// A value is true when it equals TrueText or parses to a nonzero number:
						// "0" is false and "2.5" is true.
						result &= value == TrueText || (double.TryParse(value, NumberStyles.Any, null, out number) && number != 0.0);
					}
				}
			}
			else
			{
				string value;
				try
				{
					value = ParseCellToken(part);
				}
				catch (Exception ex2)
				{
					if (rethrowErrors && LastError() != null)
					{
						throw LastError();
					}
					return ex2.Message;
				}
				result &= value == TrueText || (double.TryParse(value, NumberStyles.Any, null, out number) && number != 0.0);
			}
		}
		if (!result)
		{
			return FalseText;
		}
		return TrueText;
	}
	
	public string EvaluateAsin(string argument)
	{
		return ApplyDoubleFunction(argument, new DoubleFunction(Math.Asin)).ToString();
	}
	
	public string EvaluateAsinh(string argument)
	{
		double number;
		if (!double.TryParse(ParseCellToken(argument), NumberStyles.Any, null, out number))
		{
			return afpl[ErrorIndex];
		}
		// Works on |x| and restores the sign, so asinh is odd and x=0 gives 0.
		number = Math.Sign(number) * Math.Log(Math.Abs(number) + Math.Sqrt(number * number + 1.0));
		return number.ToString();
	}
	
	public string EvaluateAtan(string argument)
	{
		return ApplyDoubleFunction(argument, new DoubleFunction(Math.Atan)).ToString();
	}
	
	/// <summary>
	/// The first argument is x and the second is y, and they are passed to Math.Atan2 in (y, x)
	/// order. For "1,1" the result is pi/4. Any count other than two returns afpl[afrd].
	/// </summary>
	public string EvaluateAtan2(string arguments)
	{
		string[] parts = SplitDelimitedText(arguments);
		int length = parts.GetLength(0);
		if (length != 2)
		{
			return afpl[afrd];
		}
		double x;
		if (!double.TryParse(ParseCellToken(parts[0]), NumberStyles.Any, null, out x))
		{
			return afpl[ErrorIndex];
		}
		double y;
		if (!double.TryParse(ParseCellToken(parts[1]), NumberStyles.Any, null, out y))
		{
			return afpl[ErrorIndex];
		}
		double angle = Math.Atan2(y, x);
		return angle.ToString();
	}
	
	public string EvaluateAtanh(string argument)
	{
		double number;
		if (!double.TryParse(ParseCellToken(argument), NumberStyles.Any, null, out number))
		{
			return afpl[ErrorIndex];
		}
		double magnitude = Math.Abs(number);
		// Only the open interval (-1, 1) is accepted. |x| = 1 would divide by zero, and NaN fails
		// the comparison.
		if (!(magnitude < 1.0))
		{
			return afpl[ErrorIndex];
		}
		// Uses atanh(x) = 0.5*ln((1+|x|)/(1-|x|)) with the sign restored.
		number = 0.5 * Math.Sign(number) * Math.Log((1.0 + magnitude) / (1.0 - magnitude));
		return number.ToString();
	}
	
	/// <summary>
	/// Runs two passes: the first collects numeric values and their sum, and the second averages
	/// their absolute distances from the mean. For 1, 2, 6 the mean is 3, the distances are 2, 1,
	/// 3, and the result is 2. Empty and non-numeric values are skipped.
	/// </summary>
	public string EvaluateAverageDeviation(string arguments)
	{
		double sum = 0.0;
		ArrayList values = new ArrayList();
		UnquoteText(ref arguments);
		string[] parts = SplitDelimitedText(arguments);
		foreach (string part in parts)
		{
			string value;
			if (part.IndexOf(':') <= -1)
			{
				try
				{
					value = ParseCellToken(part);
				}
				catch (Exception ex)
				{
					if (rethrowErrors && LastError() != null)
					{
						throw LastError();
					}
					return ex.Message;
				}
				if (value.Length > 0)
				{
					double number;
					if (!double.TryParse(value, NumberStyles.Any, null, out number))
					{
						continue;
					}
					sum += number;
					values.Add(number);
				}
			}
			else
			{
				string[] cells = ParseCellRange(part);
				foreach (string cell in cells)
				{
					try
					{
						value = ParseCellToken(cell);
					}
					catch (Exception ex2)
					{
						if (rethrowErrors && LastError() != null)
						{
							throw LastError();
						}
						return ex2.Message;
					}
					if (value.Length > 0)
					{
						double number;
						if (!double.TryParse(value, NumberStyles.Any, null, out number))
						{
							continue;
						}
						sum += number;
						values.Add(number);
					}
				}
			}
		}
		// With no numeric values the result is the untouched sum, "0".
		if (values.Count <= 0)
		{
			return sum.ToString();
		}
		double mean = sum / (double)values.Count;
		sum = 0.0;
		for (int j = 0; j < values.Count; j++)
		{
			sum += Math.Abs((double)values[j] - mean);
		}
		return (sum / (double)values.Count).ToString();
	}
    
	/// <summary>
	/// Every non-empty value raises the divisor. Numbers add their value. Text adds 1 only when
	/// SkipEmptyCells is set and its lower-cased form matches RecordTableEnumerator.b("", 1), and
	/// adds 0 otherwise. So 4, "x", 2 gives 6/3 = 2 when "x" does not match.
	/// </summary>
	public string EvaluateAverageA(string arguments)
	{
		double sum = 0.0;
		double count = 0.0;
		UnquoteText(ref arguments);
		string[] parts = SplitDelimitedText(arguments);
		foreach (string part in parts)
		{
			if (part.IndexOf(':') > -1)
			{
				string[] cells = ParseCellRange(part);
				foreach (string cell in cells)
				{
					string value;
					try
					{
						value = ParseCellToken(cell);
					}
					catch (Exception ex)
					{
						if (!rethrowErrors || LastError() == null)
						{
							return ex.Message;
						}
						throw LastError();
					}
					if (value.Length > 0)
					{
						count += 1.0;
						double number;
						if (double.TryParse(value, NumberStyles.Any, null, out number))
						{
							sum += number;
						}
						else if (SkipEmptyCells && value.ToLower().Equals(RecordTableEnumerator.b("", 1)))
						{
							sum += 1.0;
						}
					}
				}
			}
			else
			{
				string value;
				try
				{
					value = ParseCellToken(part);
				}
				catch (Exception ex2)
				{
					if (rethrowErrors && LastError() != null)
					{
						throw LastError();
					}
					return ex2.Message;
				}
				if (value.Length > 0)
				{
					count += 1.0;
					double number;
					if (double.TryParse(value, NumberStyles.Any, null, out number))
					{
						sum += number;
					}
					else if (SkipEmptyCells && value.ToLower().Equals(RecordTableEnumerator.b("", 1)))
					{
						sum += 1.0;
					}
				}
			}
		}
		// With no non-empty values the result is "0".
		if (!(count > 0.0))
		{
			return sum.ToString();
		}
		sum /= count;
		return sum.ToString();
	}

	/// <summary>
	/// Unlike the other averages, parsing excludes currency symbols, parentheses and hex. Only
	/// values that parse count toward the divisor, so "3", "abc", "5" gives 4.
	/// </summary>
	public string EvaluateAverage(string arguments)
	{
		double sum = 0.0;
		int count = 0;
		UnquoteText(ref arguments);
		string[] parts = SplitDelimitedText(arguments);
		foreach (string part in parts)
		{
			if (part.IndexOf(':') > -1)
			{
				string[] cells = ParseCellRange(part);
				foreach (string cell in cells)
				{
					string value;
					try
					{
						value = ParseCellToken(cell);
					}
					catch (Exception ex)
					{
						if (rethrowErrors && LastError() != null)
						{
							throw LastError();
						}
						return ex.Message;
					}
					if (value.Length > 0)
					{
						double number;
						if (!double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out number))
						{
							continue;
						}
						sum += number;
						count++;
					}
				}
			}
			else
			{
				string value;
				try
				{
					value = ParseCellToken(part);
				}
				catch (Exception ex2)
				{
					if (rethrowErrors && LastError() != null)
					{
						throw LastError();
					}
					return ex2.Message;
				}
				if (value.Length > 0)
				{
					double number;
					if (!double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out number))
					{
						continue;
					}
					sum += number;
					count++;
				}
			}
		}
		if (count <= 0)
		{
			return sum.ToString();
		}
		sum /= (double)count;
		return sum.ToString();
	}
	
	/// <summary>
	/// Expects successes, trials, probability and a cumulative flag. A wrong argument count returns
	/// afpl[ResultIndex], and any unparseable number returns "0".
	/// </summary>
	public string EvaluateBinomialDistribution(string arguments)
	{
		string[] parts = SplitDelimitedText(arguments);
		int length = parts.GetLength(0);
		if (length != 4)
		{
			return afpl[ResultIndex];
		}
		double cumulative;
		double result = 0.0;
		// All four arguments are resolved first, so any of them may be a cell reference.
		for (int j = 0; j < length; j++)
		{
			parts[j] = ParseCellToken(parts[j]);
		}
		double successes;
		if (!double.TryParse(parts[0], NumberStyles.Any, null, out successes))
		{
			return result.ToString();
		}
		double trials;
		if (!double.TryParse(parts[1], NumberStyles.Any, null, out trials))
		{
			return result.ToString();
		}
		double probability;
		if (!double.TryParse(parts[2], NumberStyles.Any, null, out probability))
		{
			return result.ToString();
		}
		// The flag is cumulative only when it equals TrueText exactly.
		if (parts[3] == TrueText)
		{
			cumulative = 1.0;
		}
		else
		{
			cumulative = 0.0;
		}
		if (cumulative == 0.0)
		{
			// The non-cumulative case computes C(n, k)*p^k*(1-p)^(n-k), e.g. k=1, n=2, p=0.5 gives
			// 2*0.5*0.5 = 0.5. The casts truncate k and n only for Combination.
			result = Combination((int)successes, (int)trials) * Math.Pow(probability, successes) * Math.Pow(1.0 - probability, trials - successes);
		}
		else
		{
			result = SumPowerSeries((int)trials, (int)successes, probability);
		}
		return result.ToString();
	}
}
