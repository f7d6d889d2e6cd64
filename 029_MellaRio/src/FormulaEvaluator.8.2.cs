/*
 * Implements several worksheet functions on the evaluator: a condition chooser, picking a cell
 * from a range, normalizing references and names, whole-number rounding, a regression intercept,
 * and expansion of bracketed sub-expressions. Each function takes its raw argument text, splits it
 * with SplitArguments or ExpandRangeReferences, evaluates the pieces through EvaluateToken and
 * returns a string. Failures come back as ErrorMessages entries or CellsColor.b texts.
 * ExpandParenthesized evaluates inner parts with ParseFormula, and NormalizeToken reshapes each
 * result before it is spliced back into the expression. Caught exceptions are rethrown only when
 * ThrowOnError is set and GetLastError has an error; otherwise their message is returned.
 */
using System;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator
{
	#region Functions

	/// <summary>
	/// Chooses between two values depending on a condition.
	/// </summary>
	/// <param name="A_0">Argument list: condition; value if true; optional value if false.</param>
	/// <returns>Returns the calculation results of the function</returns>
	public string ResolveReference(string A_0)
	{
		string result = "";
		// Non-empty text with neither the list separator nor ':' holds only one argument, so it is
		// rejected here. Empty text falls through to the argument count check.
		if (A_0.Length > 0 && A_0.IndexOfAny(new char[] { GetListSeparator(), ':' }) == -1)
			return ErrorMessages[DefaultIndex2];

		string[] args = ExpandRangeReferences(A_0);
		if (args.GetLength(0) < 2)
			return ErrorMessages[DefaultIndex2];

		try
		{
			result = EvaluateToken(args[0]);
			double number = 0d;
			// A condition is true when it equals trueText or parses as a non-zero number, so "2"
			// picks the second argument. The parse uses the current culture.
			if (result == trueText
				|| (double.TryParse(result, NumberStyles.Any, null, out number) && number != 0d))
			{
				result = EvaluateToken(args[1]);
			}
			else if (result == falseText
				|| result.Length == 0
				|| (double.TryParse(result, NumberStyles.Any, null, out number) && number == 0d))
			{
				// With no third argument, a false condition yields falseText instead of an empty
				// value.
				if (args.GetLength(0) == 3)
					result = EvaluateToken(args[2]);
				else
					result = falseText;
			}
			else if (args[0].Contains(Delimiter))
			{
				int start = args[0].IndexOf(Delimiter) + 1;
				int end = args[0].LastIndexOf(Delimiter) - 1;
				string text = args[0].Substring(start, end - start + 1);
				string[] messages = ErrorMessages;
				for (int k = 0; k < messages.Length; k++)
				{
					if (text.Equals(messages[k]))
						return messages[k];
				}
				result = CellsColor.b("", 17);
			}
			else
			{
				result = CellsColor.b("", 17);
			}
			return result;
		}
		catch (Exception exc)
		{
			// Rethrowing the recorded error lets callers that set ThrowOnError see the real
			// failure instead of a message string.
			if (ThrowOnError && GetLastError() != null)
				throw GetLastError();
			return exc.Message;
		}
	}

	/// <summary>
	/// Returns the cell of a range at the given row and column position.
	/// </summary>
	/// <param name="A_0">Argument list: range; optional row; optional column.</param>
	/// <returns>Returns the calculation results of the function</returns>
	public string ResolveRange(string A_0)
	{
		string[] args = SplitArguments(A_0);
		int count = args.GetLength(0);
		// The function accepts one to three arguments: the range, an optional row and an optional
		// column.
		if (count > 3 || count == 0)
			return ErrorMessages[CurrentIndex2];

		string range = args[0];
		// Delimiters are stripped so that the colon search and the bound parsing see a bare
		// address.
		range = range.Replace(Delimiter, "");
		int colon = range.IndexOf(CellsColor.b("", 16));
		if (colon == -1)
			return ErrorMessages[ValueErrorIndex];

		if (A_0.IndexOf(CellsColor.b("", 16)) > -1)
			return CellsColor.b("", 16);
		if (A_0.IndexOf(CellsColor.b("", 16)) > -1)
			return CellsColor.b("", 16);

		string sheet = QuoteSheetName(range);
		double number;

		int row;
		// An omitted row or column defaults to 1. A value that does not parse as an integer, such
		// as "2.5", becomes -1 and is rejected below.
		if (count == 1)
			row = 1;
		else if (double.TryParse(EvaluateToken(args[1]), NumberStyles.Integer, null, out number))
			row = (int)number;
		else
			row = -1;

		int column;
		if (count <= 2)
			column = 1;
		else if (double.TryParse(EvaluateToken(args[2]), NumberStyles.Integer, null, out number))
			column = (int)number;
		else
			column = -1;

		if (row == -1 || column == -1)
			return CellsColor.b("", 16);

		// Both ends of the range give the row bounds through ParseIndex and the column bounds
		// through ColumnLetterToNumber.
		int firstRow = ParseIndex(range.Substring(0, colon));
		int lastRow = ParseIndex(range.Substring(colon + 1));
		int firstColumn = ColumnLetterToNumber(range.Substring(0, colon));
		int lastColumn = ColumnLetterToNumber(range.Substring(colon + 1));

		// Positions are 1-based offsets into the range. For B2:D5, row 2 and column 3 pass these
		// checks, because the range has 4 rows and 3 columns.
		if (row > lastRow - firstRow + 1)
			return CellsColor.b("", 16);
		if (column > lastColumn - firstColumn + 1)
			return CellsColor.b("", 16);

		// Continuing that example, the absolute row is 2+2-1=3 and the absolute column is 2+3-1=4.
		row = firstRow + row - 1;
		column = firstColumn + column - 1;
		return EvaluateToken(string.Format(CellsColor.b("", 16), GridBounds.ToColumnLabel(column), row, sheet));
	}

	/// <summary>
	/// Converts a reference or a defined name into a normalized cell address.
	/// </summary>
	/// <param name="A_0">Argument list: reference; optional reference style flag.</param>
	/// <returns>Returns the normalized reference</returns>
	public string NormalizeCellName(string A_0)
	{
		if (A_0[A_0.Length - 1] == '\u0092')
			A_0 = EvaluateToken(A_0);

		string[] args = SplitArguments(A_0);
		if (args.Length == 0 || args.Length > 2)
			throw new ArgumentException(CellsColor.b("", 8));

		args[0] = args[0].ToUpper();
		ReplaceSheetNames(ref args[0]);
		// Any sheet prefix is taken out and kept, so the rest of the method works on the bare
		// reference and adds the prefix back later.
		string sheet = ExtractDelimited(args[0].Replace(Delimiter, ""));
		if (!string.IsNullOrEmpty(sheet))
			args[0] = args[0].Replace(sheet, "");

		// A falseText second argument means R1C1 notation. Splitting "R3C2" on 'R' and 'C' gives
		// ["3","2"], so the result is the label for column 2 followed by row 3.
		if (args.Length == 2 && args[1] == falseText)
		{
			bool quoted = args[0].StartsWith(Delimiter) && args[0].EndsWith(Delimiter);
			string reference = args[0].ToUpper().Replace(Delimiter, "");
			string[] parts = reference.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			string[] rowColumn = parts[0].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length > 2)
				return CellsColor.b("", 8);

			args[0] = GridBounds.ToColumnLabel(Convert.ToInt32(rowColumn[1])) + rowColumn[0];
			if (parts.Length == 2)
			{
				string secondSheet = ExtractDelimited(parts[1]);
				if (!string.IsNullOrEmpty(secondSheet))
					parts[1] = parts[1].Replace(secondSheet, "");
				rowColumn = parts[1].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
				args[0] = args[0] + CellsColor.b("", 8) + GridBounds.ToColumnLabel(Convert.ToInt32(rowColumn[1])) + rowColumn[0];
			}
			// The quotes removed for parsing are put back so the quoted branch below still
			// applies.
			if (quoted)
				args[0] = Delimiter + args[0] + Delimiter;
		}

		string name = string.Empty;
		// Quoted text is taken as a literal reference under the sheet prefix.
		if (args[0].StartsWith(Delimiter))
		{
			name = sheet + args[0].Replace(Delimiter, "");
		}
		else if (!IsValidCellRange(args[0]))
		{
			name = args[0];
		}
		else
		{
			string cached = "";
			// A valid cell address is evaluated, and its content may be a name. That name is
			// looked up first in the reference table and then in the cache. Content that is
			// neither is returned directly or evaluated.
			name = EvaluateToken(sheet + args[0]);
			if (GetReferenceTable().Contains(name.ToUpper()))
			{
				name = Convert.ToString(GetReferenceTable()[name.ToUpper()]);
				name = name.ToUpper();
				name = name.Replace(CellsColor.b("", 8), "");
				ReplaceSheetNames(ref name);
				if (!name.StartsWith("!"))
					name = sheet + name;
			}
			else if (TryGetCachedValue(name.ToUpper(), out cached))
			{
				name = Convert.ToString(cached);
				name = name.ToUpper();
				name = name.Replace(CellsColor.b("", 8), "");
				ReplaceSheetNames(ref name);
				if (!name.StartsWith("!"))
					name = sheet + name;
			}
			else if (!IsValidCellRange(name))
			{
				return name;
			}
			else
			{
				return EvaluateToken(name);
			}
		}

		// A name that is still not a cell range must be found in the reference table or the cache;
		// otherwise an error text is returned.
		if (!IsValidCellRange(name))
		{
			string value = "";
			if (GetReferenceTable().Contains(name.ToUpper()))
			{
				name = Convert.ToString(GetReferenceTable()[name.ToUpper()]);
				if (!name.StartsWith("!"))
					name = sheet + name;
			}
			else if (TryGetCachedValue(name.ToUpper(), out value))
			{
				name = Convert.ToString(value);
				if (!name.StartsWith("!"))
					name = sheet + name;
			}
			else
			{
				return CellsColor.b("", 8);
			}
		}

		// A result without the CellsColor.b(..., 8) text is evaluated here, and one with it is
		// returned as the address.
		if (!name.Contains(CellsColor.b("", 8)))
			return EvaluateToken(name);
		return name;
	}

	/// <summary>
	/// Rounds a number away from zero to a whole number.
	/// </summary>
	/// <param name="A_0">The number.</param>
	/// <returns>Returns the calculation results of the function</returns>
	public string FormatScaledNumber(string A_0)
	{
		double number;
		A_0 = EvaluateToken(A_0);
		if (!double.TryParse(A_0, NumberStyles.Any, null, out number))
			return CellsColor.b("", 10);

		// Negative numbers get an offset of 1 before the floor. So -2.3 gives -floor(3.3) = -3,
		// and 2.7 gives floor(2.7) = 2.
		double sign = number < 0d ? -1 : 1;
		double offset = number < 0d ? 1 : 0;
		double result = sign * Math.Floor(offset + Math.Abs(number));
		return result.ToString(CellsColor.b("", 10));
	}

	/// <summary>
	/// Calculates the point where the regression line crosses the y-axis.
	/// </summary>
	/// <param name="A_0">Argument list: known y values; known x values.</param>
	/// <returns>Returns the calculation results of the function</returns>
	public string ComputeIntercept(string A_0)
	{
		string[] args = SplitArguments(A_0);
		if (args.GetLength(0) != 2)
			return ErrorMessages[CurrentIndex2];

		double[] knownY = ParseNumericValues(args[0]);
		double[] knownX = ParseNumericValues(args[1]);
		int count = knownX.GetLength(0);
		// Both lists must be non-empty and the same length, because values are paired by index.
		if (count <= 0 || count != knownY.GetLength(0))
			return ErrorMessages[CurrentIndex2];

		double meanX = 0d;
		double meanY = 0d;
		for (int k = 0; k < count; k++)
		{
			meanX += knownX[k];
			meanY += knownY[k];
		}
		meanX /= count;
		meanY /= count;

		double covariance = 0d;
		double varianceX = 0d;
		for (int k = 0; k < count; k++)
		{
			double deviation = knownX[k] - meanX;
			covariance += deviation * (knownY[k] - meanY);
			varianceX += deviation * deviation;
		}

		// This is least squares: slope = covariance / varianceX, and intercept = meanY -
		// slope*meanX. For x 1,2,3 and y 2,4,6, the means are 2 and 4, the covariance is 4 and the
		// variance is 2, so the slope is 2 and the intercept is 0.
		double intercept = meanY - covariance / varianceX * meanX;
		return intercept.ToString();
	}

	/// <summary>
	/// Evaluates the bracketed parts of an expression, innermost last opened first.
	/// </summary>
	/// <param name="A_0">The expression.</param>
	/// <returns>Returns the expanded expression</returns>
	internal string ExpandParenthesized(string A_0)
	{
		try
		{
			if (IsEmptyString(A_0))
				return A_0;

			// The finally block decrements NestingDepth, so the count is restored on every exit,
			// including early returns and exceptions.
			NestingDepth++;
			// The loop runs only while the found start index is above zero. Each pass rescans,
			// because splicing in a result shifts later positions.
			int start = FindLastRowSeparator(A_0);
			while (start > 0)
			{
				// The length reaches the first SeparatorChar after start. The substring includes
				// that closing character, and a missing one yields an error.
				int length = A_0.Substring(start).IndexOf(SeparatorChar);
				if (length == -1)
					return ErrorMessages[CurrentIndex];

				string inner = A_0.Substring(start, length + 1);
				inner = ParseFormula(inner);
				NormalizeToken(ref inner);
				A_0 = A_0.Substring(0, start) + inner + A_0.Substring(start + length + 1);
				start = FindLastRowSeparator(A_0);
			}
			return A_0;
		}
		catch (Exception exc)
		{
			if (ThrowOnError && GetLastError() != null)
				throw GetLastError();
			return exc.Message;
		}
		finally
		{
			NestingDepth--;
		}
	}

	#endregion

	/// <summary>
	/// Brings an evaluated token into the form used inside expressions.
	/// </summary>
	/// <param name="A_0">The token.</param>
	private void NormalizeToken(ref string A_0)
	{
		double number;
		// A negative number has its leading '-' replaced with the CellsColor.b(..., 13) text
		// instead of being formatted like a positive number.
		if (A_0.Length > 0 && A_0[0] == '-' && double.TryParse(A_0, out number))
		{
			A_0 = CellsColor.b("", 13) + A_0.Substring(1);
			return;
		}

		if (A_0.Length > 0)
		{
			if (A_0[0] == Delimiter[0] || A_0[0] == '\u0092' || A_0[0] == '#')
				return;
		}

		if (A_0.StartsWith(trueText) || A_0.StartsWith(falseText))
			return;

		// Numbers are formatted, any argument separator in them becomes a space, and the result is
		// prefixed with "n".
		if (double.TryParse(A_0, out number))
		{
			A_0 = string.Format(CellsColor.b("", 13), A_0);
			A_0 = A_0.Replace(MellaRio.Calculation.FormulaEngine.ParseArgumentSeparator, ' ');
			A_0 = "n" + A_0;
			return;
		}

		// Any other text that is not a qualified cell reference is wrapped in Delimiter so that it
		// is treated as a string.
		if (!IsQualifiedCellReference(A_0))
			A_0 = Delimiter + A_0 + Delimiter;
	}
}
