/*
 * Computes spreadsheet functions over argument text and returns each result as a string:
 * log-normal inverse and distribution, lower-casing, MATCH, MAX, MAXA, MEDIAN, plus a helper that
 * applies a numeric delegate to one value. Arguments are split with SplitDelimitedText, tokens are
 * resolved through ParseCellToken, ranges are expanded with ParseCellRange, and numbers are read
 * with double.TryParse. Bad input yields an entry of afpl picked by ResultIndex, ErrorIndex or
 * AltLabelIndex, an exception message, "0" or an empty string, depending on the method. When
 * rethrowErrors is set and LastError is non-null, a caught exception is replaced by rethrowing
 * LastError.
 */
using System;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
	public string ComputeLogInv(string args)
	{
		string[] array = SplitDelimitedText(args);
		int length = array.GetLength(0);
		// Any count other than three returns afpl[ResultIndex] without evaluating anything.
		if (length != 3)
		{
			return this.afpl[this.ResultIndex];
		}
		double result = 0.0;
		for (int i = 0; i < length; i++)
		{
			// Each token is resolved to its text first, so cell references become values before
			// numeric parsing.
			array[i] = ParseCellToken(array[i]);
		}
		double probability;
		double mean;
		double stdDev;
		// If any argument fails to parse, result is still 0.0, so the text for zero is returned.
		if (!double.TryParse(array[0], NumberStyles.Any, null, out probability))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out mean))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[2], NumberStyles.Any, null, out stdDev))
		{
			return result.ToString();
		}
		// SolveRoot's value is taken as a logarithm and mapped back with Math.Exp; for example, a
		// root of 0 returns 1.
		result = Math.Exp(this.SolveRoot(probability, mean, stdDev));
		return result.ToString();
	}

	public string ComputeLogNormDist(string args)
	{
		string[] array = SplitDelimitedText(args);
		int length = array.GetLength(0);
		if (length != 3)
		{
			return this.afpl[this.ResultIndex];
		}
		double result = 0.0;
		for (int i = 0; i < length; i++)
		{
			array[i] = ParseCellToken(array[i]);
		}
		double x;
		double mean;
		double stdDev;
		if (!double.TryParse(array[0], NumberStyles.Any, null, out x))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[1], NumberStyles.Any, null, out mean))
		{
			return result.ToString();
		}
		if (!double.TryParse(array[2], NumberStyles.Any, null, out stdDev))
		{
			return result.ToString();
		}
		// The natural log of x goes to AdaptiveSimpson, so mean and stdDev apply to the log of the
		// variable, not to x itself.
		result = this.AdaptiveSimpson(Math.Log(x), mean, stdDev);
		return result.ToString();
	}

	public string ComputeLower(string args)
	{
		// ToLower uses the current culture.
		return ParseCellToken(args).ToLower();
	}

	public string ComputeMatch(string args)
	{
		string[] array = SplitDelimitedText(args);
		int length = array.GetLength(0);
		// Takes a lookup value, a range and an optional match type.
		if (length != 3 && length != 2)
		{
			return this.afpl[this.ResultIndex];
		}
		string range = array[1];
		// A range without a colon returns afpl[ErrorIndex].
		if (range.IndexOf(":") == -1)
		{
			return this.afpl[this.ErrorIndex];
		}
		int matchType = 1;
		if (length == 3)
		{
			double value;
			// NumberStyles.Integer rejects decimals, so a type such as "0.5" fails to parse and
			// falls back to 1.
			if (double.TryParse(ParseCellToken(array[2]), NumberStyles.Integer, null, out value))
			{
				matchType = (int)value;
			}
			else
			{
				matchType = 1;
			}
		}
		// Lookup and cells both have afsh removed and are upper-cased, so comparison ignores case.
		string lookup = ParseCellToken(array[0]).Replace(this.afsh, "").ToUpper();
		string[] cells = ParseCellRange(range);
		int position = 1;
		string previous = "";
		foreach (string cell in cells)
		{
			string current = ParseCellToken(cell).Replace(this.afsh, "").ToUpper();
			// For type 1, each cell must not be less than the one before it; for type -1, it must
			// not be greater. A break in that order sets position to -1, which ends in the
			// not-found result.
			if (previous != "")
			{
				if (matchType == 1)
				{
					if (this.CompareValues(current, previous) < 0)
					{
						position = -1;
						break;
					}
				}
				else if (matchType == -1)
				{
					if (this.CompareValues(current, previous) > 0)
					{
						position = -1;
						break;
					}
				}
			}
			// For exact matching, position is the 1-based index of the first equal cell.
			if (matchType == 0 && current == lookup)
			{
				break;
			}
			// Scanning stops at the first cell greater than the lookup and steps back one place,
			// giving the last cell not greater than it. For 25 in 10,20,30, position reaches 3 at
			// 30 and becomes 2.
			if (matchType == 1)
			{
				if (this.CompareValues(lookup, current) < 0)
				{
					position--;
					break;
				}
			}
			else if (matchType == -1)
			{
				if (this.CompareValues(lookup, current) > 0)
				{
					position--;
					break;
				}
			}
			position++;
			previous = current;
		}
		// If no cell stopped the scan, position ran one past the end, so the last cell is taken.
		// For 40 in 10,20,30, position 4 becomes 3.
		if (matchType != 0 && position == cells.Length + 1)
		{
			position = cells.Length;
		}
		// Position 0 (lookup before the first cell), -1 (order broken) or an unmatched exact
		// search all return the value from RecordTableEnumerator.b.
		if (position <= 0 || position > cells.Length)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		return position.ToString();
	}

	/// <summary>
	/// Only the first argument is used. It may be a numeric literal, an expression, or a cell or
	/// range whose first cell supplies the value.
	/// </summary>
	private string ApplyDoubleFunction(string args, SpreadsheetFunctions.DoubleFunction function)
	{
		double result = 0.0;
		double value;
		string text;
		if (args.Length > 0)
		{
			args = SplitDelimitedText(args)[0];
		}
		bool isNumber = false;
		if (args.Length > 0)
		{
			if (char.IsLetter(args[0]) || args[0] == '!' || args[0] == '\u0092')
			{
				isNumber = args[0] == 'u' && args.Length > 1 && char.IsDigit(args[1]);
			}
			else
			{
				isNumber = true;
			}
		}
		if (isNumber && args.IndexOfAny(new char[] { ArgumentSeparator(), ':' }) == -1)
		{
			// Every 'u' becomes '-' and every "E" is removed, so "u2.5" parses as -2.5.
			args = args.Replace('u', '-').Replace("E", "");
			if (!double.TryParse(args, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
			{
				return this.afpl[this.AltLabelIndex];
			}
			result = function(value);
			return result.ToString();
		}
		if (args.Length > 0 && (args[0] == '\u0092' || args[0] == 'u' || args[0] == 'n' || args.IndexOfAny(this.SeparatorChars) > -1))
		{
			args = args.Replace('{', '(');
			args = args.Replace('}', ')');
			try
			{
				text = this.ExpandFormulas(args);
			}
			catch (Exception ex)
			{
				if (this.rethrowErrors && this.LastError() != null)
				{
					throw this.LastError();
				}
				return ex.Message;
			}
			if (!double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
			{
				return this.afpl[this.AltLabelIndex];
			}
			result = function(value);
			return result.ToString();
		}
		// Otherwise the text is treated as a cell or range. An empty or non-numeric first cell
		// leaves the result at 0.
		args = args.Replace('u', '-');
		string[] cells = ParseCellRange(args);
		if (cells.Length > 0)
		{
			try
			{
				text = ParseCellToken(cells[0]);
			}
			catch (Exception ex)
			{
				if (this.rethrowErrors && this.LastError() != null)
				{
					throw this.LastError();
				}
				return ex.Message;
			}
			if (text.Length > 0 && double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
			{
				result = function(value);
			}
		}
		return result.ToString();
	}

	public string ComputeMax(string args)
	{
		// double.MinValue marks that no number has been seen yet; if it survives the loop, an
		// empty string is returned.
		double max = double.MinValue;
		this.UnquoteText(ref args);
		string[] array = SplitDelimitedText(args);
		for (int i = 0; i < array.Length; i++)
		{
			string item = array[i];
			string text;
			double value;
			// An item containing a colon is expanded into its cells. Any cell that is empty or
			// non-numeric is skipped rather than counted.
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ParseCellRange(item);
				for (int j = 0; j < cells.Length; j++)
				{
					try
					{
						text = ParseCellToken(cells[j]);
					}
					catch (Exception ex)
					{
						if (this.rethrowErrors && this.LastError() != null)
						{
							throw this.LastError();
						}
						return ex.Message;
					}
					if (text.Length > 0 && double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
					{
						max = Math.Max(max, value);
					}
				}
			}
			else
			{
				try
				{
					if (item == "")
					{
						// An empty argument is not resolved; it takes the text from
						// RecordTableEnumerator.b instead.
						text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
					}
					else
					{
						text = ParseCellToken(item);
					}
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors && this.LastError() != null)
					{
						throw this.LastError();
					}
					return ex.Message;
				}
				if (text.Length > 0 && double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
				{
					max = Math.Max(max, value);
				}
			}
		}
		if (max == double.MinValue)
		{
			return "";
		}
		return max.ToString();
	}

	public string ComputeMaxA(string args)
	{
		double max = double.MinValue;
		this.UnquoteText(ref args);
		string[] array = SplitDelimitedText(args);
		for (int i = 0; i < array.Length; i++)
		{
			string item = array[i];
			string text;
			double value;
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ParseCellRange(item);
				for (int j = 0; j < cells.Length; j++)
				{
					try
					{
						text = ParseCellToken(cells[j]);
					}
					catch (Exception ex)
					{
						if (this.rethrowErrors && this.LastError() != null)
						{
							throw this.LastError();
						}
						return ex.Message;
					}
					if (text.Length > 0)
					{
						value = 0.0;
						// Text equal to TrueText after upper-casing counts as 1. Any other
						// non-empty text counts as 0 if it fails to parse, because TryParse sets
						// value to 0 on failure; so "abc" and "-3" give a maximum of 0.
						if (text.ToUpper() == this.TrueText)
						{
							value = 1.0;
						}
						else
						{
							double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value);
						}
						max = Math.Max(max, value);
					}
				}
			}
			else
			{
				try
				{
					text = ParseCellToken(item);
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors && this.LastError() != null)
					{
						throw this.LastError();
					}
					return ex.Message;
				}
				if (text.Length > 0)
				{
					value = 0.0;
					if (text.ToUpper() == this.TrueText)
					{
						value = 1.0;
					}
					else
					{
						double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value);
					}
					max = Math.Max(max, value);
				}
			}
		}
		if (max == double.MinValue)
		{
			return "";
		}
		return max.ToString();
	}

	public string ComputeMedian(string args)
	{
		double[] values = this.ParseNumericValues(args);
		// After sorting ascending, an odd count takes the middle value and an even count averages
		// the two central values; for 7,1,5,3, middle is 2 and the result is (3+5)/2 = 4.
		Array.Sort<double>(values);
		int middle = values.GetLength(0) / 2;
		string result = "";
		if (values.GetLength(0) % 2 == 1)
		{
			result = values[middle].ToString();
		}
		else
		{
			double average = (values[middle] + values[middle - 1]) / 2.0;
			result = average.ToString();
		}
		return result;
	}
}
