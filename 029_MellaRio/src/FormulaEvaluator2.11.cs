/*
 * Implements spreadsheet functions for text length, natural, base-10 and arbitrary-base
 * logarithms, lower case, match position and maximum, plus two functions built on InverseRootSolve
 * and AdaptiveSimpsonIntegral. Each public method takes the raw argument text, splits it with
 * SplitArguments and evaluates the pieces through EvaluateFormula. It returns its result as a
 * string: an ErrorMessages entry, an exception message or "0" when something fails.
 * ApplyNumericFunction is the shared path for one-argument numeric functions. When propagateErrors
 * is set and GetLastError returns an error, caught exceptions are rethrown as that error rather
 * than returned as text.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class FormulaEvaluator2 : IDisposable
{
	/// <summary>
	/// Returns the length of its single evaluated argument. If the value both starts and ends with
	/// Delimiter, 2 is subtracted from Length. Any argument count other than one gives the default
	/// error.
	/// </summary>
	public string ParseQuotedLength(string formula)
	{
		string text;
		bool isQuoted;
		string[] arguments;
		int count;
		int length;
		arguments = SplitArguments(formula);
		count = arguments.GetLength(0);
		if (count == 1)
		{
			text = arguments[0];
			text = EvaluateFormula(text);
			if (text.StartsWith(Delimiter))
			{
				isQuoted = text.EndsWith(Delimiter);
			}
			else
			{
				isQuoted = false;
			}
			if (isQuoted)
			{
				length = text.Length - 2;
			}
			else
			{
				length = text.Length;
			}
			return length.ToString();
		}
		return ErrorMessages[DefaultErrorIndex];
	}
	public string EvaluateLn(string formula)
	{
		return ApplyNumericFunction(formula, Math.Log).ToString();
	}
	/// <summary>
	/// With two numeric arguments, returns the logarithm of the first in the base of the second by
	/// change of base; for example, 8 and 2 give log10(8)/log10(2) = 3. More than two arguments is
	/// an invalid-value error. One argument, or two where either fails to parse, falls back to
	/// ApplyNumericFunction with Log10, which reads only the first argument.
	/// </summary>
	public string EvaluateLogWithBase(string formula)
	{
		string[] arguments;
		int count;
		double number;
		double logBase;
		double result;
		arguments = SplitArguments(formula);
		count = arguments.GetLength(0);
		if (count > 2)
		{
			return ErrorMessages[InvalidValueIndex];
		}
		else if (count == 2)
		{
			if (!Double.TryParse(EvaluateFormula(arguments[1]), NumberStyles.Any, null, out logBase))
			{
				return ApplyNumericFunction(formula, Math.Log10).ToString();
			}
			if (!Double.TryParse(EvaluateFormula(arguments[0]), NumberStyles.Any, null, out number))
			{
				return ApplyNumericFunction(formula, Math.Log10).ToString();
			}
			result = Math.Log10(number) / Math.Log10(logBase);
			return result.ToString();
		}
		return ApplyNumericFunction(formula, Math.Log10).ToString();
	}
	public string EvaluateLog10(string formula)
	{
		return ApplyNumericFunction(formula, Math.Log10).ToString();
	}
	/// <summary>
	/// Needs exactly three arguments, and all three are evaluated before any is parsed. If any of
	/// them is not a number, the result is "0" rather than an error message. Otherwise it returns e
	/// raised to InverseRootSolve of the three numbers in argument order.
	/// </summary>
	public string EvaluateExponential2(string formula)
	{
		string[] arguments;
		int count;
		double first;
		double second;
		double third;
		double result = 0;
		int index;
		arguments = SplitArguments(formula);
		count = arguments.GetLength(0);
		if (count != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		result = 0;
		for (index = 0; index < count; index++)
		{
			arguments[index] = EvaluateFormula(arguments[index]);
		}
		if (!Double.TryParse(arguments[1], NumberStyles.Any, null, out second))
		{
			return result.ToString();
		}
		if (!Double.TryParse(arguments[0], NumberStyles.Any, null, out first))
		{
			return result.ToString();
		}
		if (!Double.TryParse(arguments[2], NumberStyles.Any, null, out third))
		{
			return result.ToString();
		}
		result = Math.Exp(InverseRootSolve(first, second, third));
		return result.ToString();
	}
	/// <summary>
	/// Handles arguments the same way as EvaluateExponential2, but passes the natural log of the
	/// first number, followed by the second and third, to AdaptiveSimpsonIntegral.
	/// </summary>
	public string EvaluateLogComposite(string formula)
	{
		string[] arguments;
		int count;
		double first;
		double second;
		double third;
		double result = 0;
		int index;
		arguments = SplitArguments(formula);
		count = arguments.GetLength(0);
		if (count != 3)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		result = 0;
		for (index = 0; index < count; index++)
		{
			arguments[index] = EvaluateFormula(arguments[index]);
		}
		if (!Double.TryParse(arguments[1], NumberStyles.Any, null, out second))
		{
			return result.ToString();
		}
		if (!Double.TryParse(arguments[0], NumberStyles.Any, null, out first))
		{
			return result.ToString();
		}
		if (!Double.TryParse(arguments[2], NumberStyles.Any, null, out third))
		{
			return result.ToString();
		}
		result = AdaptiveSimpsonIntegral(Math.Log(first), second, third);
		return result.ToString();
	}
	public string EvaluateLowerCase(string formula)
	{
		return EvaluateFormula(formula).ToLower();
	}
	/// <summary>
	/// Returns the 1-based position of the lookup value in a range, by match type: 1 for ascending
	/// order and the largest cell not above the value, 0 for an exact match, -1 for descending
	/// order and the smallest cell not below the value. Both sides are compared with Delimiter
	/// removed and in upper case. It takes two or three arguments.
	/// </summary>
	public string EvaluateLookup(string formula)
	{
		string lookupRange;
		int rangeSeparatorIndex;
		int matchType;
		double parsedType;
		string lookupValue;
		string[] cells;
		int position;
		string previous;
		string current;
		string[] arguments;
		int count;
		int index;
		int key;
		arguments = SplitArguments(formula);
		count = arguments.GetLength(0);
		key = 15;
		if (count != 3 && count != 2)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		lookupRange = arguments[1];
		rangeSeparatorIndex = lookupRange.IndexOf(RecordTableEnumerator.b("", key));
		if (rangeSeparatorIndex == -1)
		{
			return ErrorMessages[InvalidValueIndex];
		}
		// The match type defaults to 1 when omitted or unparsable; NumberStyles.Integer rejects
		// "2.5", which therefore also gives 1.
		matchType = 1;
		if (count == 3)
		{
			if (Double.TryParse(EvaluateFormula(arguments[2]), NumberStyles.Integer, null, out parsedType))
			{
				matchType = (int)parsedType;
			}
			else
			{
				matchType = 1;
			}
		}
		lookupValue = EvaluateFormula(arguments[0]).Replace(Delimiter, "").ToUpper();
		cells = ExpandRange(lookupRange);
		position = 1;
		previous = "";
		for (index = 0; index < cells.Length; index++)
		{
			current = EvaluateFormula(cells[index]).Replace(Delimiter, "").ToUpper();
			// For types 1 and -1, a cell out of order relative to the previous one sets position
			// to -1, which ends as not-found. The check is skipped while previous is empty, as on
			// the first cell.
			if (previous != "")
			{
				if (matchType == 1 && CompareValues(current, previous) < 0)
				{
					position = -1;
					break;
				}
				if (matchType == -1 && CompareValues(current, previous) > 0)
				{
					position = -1;
					break;
				}
			}
			if (matchType == 0 && current == lookupValue)
			{
				break;
			}
			// Type 1 stops at the first cell above the lookup value and steps back one: 5 in 1, 3,
			// 7 stops at 7 with position 3, which becomes 2.
			if (matchType == 1 && CompareValues(lookupValue, current) < 0)
			{
				position--;
				break;
			}
			if (matchType == -1 && CompareValues(lookupValue, current) > 0)
			{
				position--;
				break;
			}
			position++;
			previous = current;
		}
		// When no cell stopped the loop, types 1 and -1 match the last cell, while type 0 stays
		// out of range.
		if (matchType != 0 && position == cells.Length + 1)
		{
			position = cells.Length;
		}
		if (position <= 0 || position > cells.Length)
		{
			// Reached for a position of zero or less, or past the range: a value below the first
			// cell, unsorted cells, or no exact match.
			return RecordTableEnumerator.b("", key);
		}
		return position.ToString();
	}
	/// <summary>
	/// Works in three stages on the first argument only. First, text that does not begin with a
	/// letter, or is 'u' followed by a digit, and that holds no list separator or colon is parsed
	/// as a literal number, with 'u' read as a minus sign.
	/// </summary>
	string ApplyNumericFunction(string formula, UnaryFunction function)
	{
		string evaluated;
		double number;
		double result = 0;
		string[] cells;
		char[] separators;
		int key;
		key = 17;
		if (formula.Length > 0)
		{
			formula = SplitArguments(formula)[0];
		}
		if (formula.Length > 0)
		{
			if ((!Char.IsLetter(formula[0]) && formula[0] != '!' && formula[0] != 146) || (formula[0] == 'u' && Char.IsDigit(formula[1])))
			{
				separators = new char[] { GetListSeparator(), ':' };
				if (formula.IndexOfAny(separators) == -1)
				{
					formula = formula.Replace('u', '-').Replace(RecordTableEnumerator.b("", key), "");
					if (!Double.TryParse(formula, NumberStyles.Number | NumberStyles.AllowExponent, null, out number))
					{
						return ErrorMessages[ParseErrorIndex];
					}
					result = function(number);
					return result.ToString();
				}
			}
		}
		if (formula.Length > 0)
		{
			// Second, text with operator characters, or beginning with 'u' or 'n', goes to
			// EvaluateExpression after braces are turned into parentheses.
			if (formula[0] == 146 || formula[0] == 'u' || formula[0] == 'n' || formula.IndexOfAny(OperatorChars) > -1)
			{
				formula = formula.Replace('{', '(');
				formula = formula.Replace('}', ')');
				try
				{
					evaluated = EvaluateExpression(formula);
				}
				catch (Exception ex)
				{
					if (propagateErrors)
					{
						if (GetLastError() != null)
						{
							throw GetLastError();
						}
					}
					return ex.Message;
				}
				if (!Double.TryParse(evaluated, NumberStyles.Number | NumberStyles.AllowExponent, null, out number))
				{
					return ErrorMessages[ParseErrorIndex];
				}
				result = function(number);
				return result.ToString();
			}
		}
		// Third, the text is treated as a reference or range and only the first expanded cell is
		// used. An empty or non-numeric cell leaves result at 0, so "0" is returned.
		formula = formula.Replace('u', '-');
		cells = ExpandRange(formula);
		if (cells.Length > 0)
		{
			try
			{
				evaluated = EvaluateFormula(cells[0]);
			}
			catch (Exception ex)
			{
				if (propagateErrors)
				{
					if (GetLastError() != null)
					{
						throw GetLastError();
					}
				}
				return ex.Message;
			}
			if (evaluated.Length > 0)
			{
				if (Double.TryParse(evaluated, NumberStyles.Number | NumberStyles.AllowExponent, null, out number))
				{
					result = function(number);
				}
			}
		}
		return result.ToString();
	}
	/// <summary>
	/// Takes the largest numeric value over all arguments and skips non-numeric values.
	/// double.MinValue is the starting value, and if it is unchanged at the end, an empty string is
	/// returned.
	/// </summary>
	public string EvaluateMax(string formula)
	{
		string[] cells;
		string evaluated;
		string argument;
		int cellIndex;
		Double number;
		string value;
		string[] arguments;
		double max = double.MinValue;
		// UnquoteName rewrites formula through ref before it is split.
		UnquoteName(ref formula);
		arguments = SplitArguments(formula);
		int index;
		for (index = 0; index < arguments.Length; index++)
		{
			argument = arguments[index];
			// An argument containing a colon is expanded to its cells and each cell is evaluated;
			// the continue then skips single-value handling.
			if (argument.IndexOf(':') > -1)
			{
				cells = ExpandRange(argument);
				for (cellIndex = 0; cellIndex < cells.Length; cellIndex++)
				{
					value = cells[cellIndex];
					try
					{
						evaluated = EvaluateFormula(value);
					}
					catch (Exception ex)
					{
						if (propagateErrors)
						{
							if (GetLastError() != null)
							{
								throw GetLastError();
							}
						}
						return ex.Message;
					}
					if (Double.TryParse(evaluated, NumberStyles.Number | NumberStyles.AllowExponent, null, out number))
					{
						max = Math.Max(max, number);
					}
				}
				continue;
			}
			try
			{
				// An empty argument is not passed to EvaluateFormula.
				if (argument == "")
				{
					value = RecordTableEnumerator.b("", 7);
				}
				else
				{
					value = EvaluateFormula(argument);
				}
			}
			catch (Exception ex)
			{
				if (propagateErrors)
				{
					if (GetLastError() != null)
					{
						throw GetLastError();
					}
				}
				return ex.Message;
			}
			if (value.Length > 0)
			{
				if (Double.TryParse(value, NumberStyles.Number | NumberStyles.AllowExponent, null, out number))
				{
					max = Math.Max(max, number);
				}
			}
		}
		if (max == double.MinValue)
		{
			return "";
		}
		return max.ToString();
	}
}
