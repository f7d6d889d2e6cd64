/*
 * Checks and rewrites formula text for cell ranges and function calls. The boolean helpers test a
 * string's shape without changing it: a plain letters-then-digits range, a sheet-qualified
 * reference, an unquoted list separator after a delimiter, a date no earlier than BaseDate, and a
 * near-equality of doubles. The rewriting helpers take strings by ref. ReplaceOccurrences and
 * RewriteRangeBoundaries locate positions in parameter and cut parameter1 at those same positions,
 * so both strings must share one layout. ResolveFormulaReferences repeatedly takes the first
 * closing parenthesis and rewrites the call or group that ends there.
 */
using System;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	#region Cell Range

	private bool IsValidCellRange(string parameter)
	{
		// Sheet names are rewritten first, and whatever ExtractDelimited returns is removed, so
		// only the cell part is scanned.
		ReplaceSheetNames(ref parameter);

		string separator = ExtractDelimited(parameter);
		if (!string.IsNullOrEmpty(separator))
			parameter = parameter.Replace(separator, "");

		bool isLetter = false;
		bool isDigit = false;

		// More than one colon is rejected, because IndexOf and LastIndexOf differ only when the
		// text holds two or more colons.
		if (parameter.IndexOf(':') != parameter.LastIndexOf(':'))
			return false;

		char[] chars = parameter.ToCharArray();

		for (int i = 0; i < chars.Length; i++)
		{
			char currentChar = chars[i];

			// Each side of the colon must be letters followed by digits. For example "A1:B2"
			// passes, while "1A" fails because a digit comes before any letter and "A1B" fails
			// because a letter follows a digit.
			if (char.IsLetter(currentChar))
			{
				if (isDigit)
					return false;

				isLetter = true;
			}

			if (char.IsDigit(currentChar))
			{
				if (!isLetter)
					return false;

				isDigit = true;
			}

			// A colon clears both flags, so the result depends on the segment after the last
			// colon. Empty text returns false.
			if (object.Equals(currentChar, ':'))
			{
				isLetter = false;
				isDigit = false;
			}
		}

		return isLetter && isDigit;
	}

	private bool IsQualifiedCellReference(string parameter)
	{
		char marker = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6)[0];
		int colon = parameter.IndexOf(':');

		// At least two characters must stand on each side of the colon.
		if (colon <= 1 || colon >= parameter.Length - 2)
			return false;

		// Scans backwards from the colon over digits and then letters. An optional marker
		// character may come next, then either the start of the text or a '!'.
		int current = colon - 1;
		if (!char.IsDigit(parameter[current]))
			return false;

		bool isQualified = false;
		current--;

		while (current > 0 && char.IsDigit(parameter[current]))
			current--;

		if (char.IsLetter(parameter[current]))
		{
			current--;
			while (current >= 0 && char.IsLetter(parameter[current]))
				current--;

			if (current > -1 && parameter[current] == marker)
				current--;

			if (current < 0)
				isQualified = true;
			else if (parameter[current] == '!')
			{
				// The postfix decrement compares first and then steps onto the character before
				// '!'. A quote there must close a quoted sheet name that opens at index 0, while a
				// digit requires the only earlier '!' to be at index 0.
				if (current-- > 1 && parameter[current] == QuoteChar)
					isQualified = parameter.Substring(0, current - 1).LastIndexOf(QuoteChar) == 0;
				else if (current > 0 && char.IsDigit(parameter[current]))
					isQualified = parameter.Substring(0, current).LastIndexOf('!') == 0;
			}
		}

		if (!isQualified)
			return false;

		// The right side may begin with a quoted sheet name ending in '!', then the optional
		// marker, then letters and digits that must run exactly to the end. For "A1:B2", colon is
		// 2, the left scan reaches index -1 and qualifies, and the right scan stops at 5, which
		// equals the length.
		current = colon + 1;

		if (current < parameter.Length - 6 && parameter[current] == QuoteChar)
		{
			current = parameter.IndexOf('!', current + 1);
			if (current < parameter.Length - 2)
				current++;
		}

		if (current < parameter.Length - 2 && parameter[current] == marker)
			current++;

		if (!char.IsLetter(parameter[current]))
			return false;

		current++;
		while (current < parameter.Length - 1 && char.IsLetter(parameter[current]))
			current++;

		if (!char.IsDigit(parameter[current]))
			return false;

		current++;
		while (current < parameter.Length && char.IsDigit(parameter[current]))
			current++;

		return current == parameter.Length;
	}

	public bool HasBalancedMarkers(string parameter)
	{
		char c = Delimiter[0];
		bool outsideQuote = true;

		// When Delimiter is absent, i starts at 0 and the loop never runs, so the result is false.
		// Otherwise scanning starts just after the first delimiter and returns true at the first
		// list separator met while the toggle counts as outside a quote.
		for (int i = parameter.IndexOf(Delimiter) + 1; i > 0 && i < parameter.Length; i++)
		{
			if (parameter[i].Equals(GetListSeparator()) && outsideQuote)
				return true;

			if (parameter[i].Equals(c))
				outsideQuote = !outsideQuote;
		}

		return false;
	}

	#endregion

	#region Parse Date

	private bool TryParseDate(object parameter, out DateTime result)
	{
		// A null parameter throws on ToString. A string that parses but falls before BaseDate
		// still yields false.
		if (!DateTime.TryParse(parameter.ToString(), out result))
			return false;

		return result >= BaseDate;
	}

	private bool AreNearlyEqual(double value1, double value2)
	{
		// Compares the absolute difference with RelativeThreshold.
		return Math.Abs(value1 - value2) < RelativeThreshold;
	}

	#endregion

	#region Replace Occurrences

	private void ReplaceOccurrences(ref string parameter, ref string parameter1, string find, char replacement, bool skipQuoted)
	{
		int index = skipQuoted ? FindUnquotedIndex(ref parameter, find, 0) : parameter.IndexOf(find);
		int length = find.Length;

		while (index > -1)
		{
			// Each match is replaced by a single character at the same index in both strings. For
			// that reason, indices found in parameter are also valid in parameter1.
			parameter = string.Concat(parameter.Substring(0, index), replacement, parameter.Substring(index + length));
			parameter1 = string.Concat(parameter1.Substring(0, index), replacement, parameter1.Substring(index + length));

			index = skipQuoted ? FindUnquotedIndex(ref parameter, find, index) : parameter.IndexOf(find, index);
		}
	}

	#endregion

	#region Replace Colon

	private void NormalizeSeparators(ref string parameter)
	{
		bool isQuote = false;
		for (int i = 0; i < parameter.Length; i++)
		{
			// Delimiter characters toggle the quoted state, and characters outside quotes are
			// skipped. string.Replace changes every colon in the whole string, but the length
			// stays the same, so i remains valid.
			if (parameter[i].Equals(Delimiter[0]))
				isQuote = !isQuote;
			else if (!isQuote)
				continue;
			else if (parameter[i].Equals(':'))
				parameter = parameter.Replace(':', RangeReplacement);
		}
	}

	#endregion

	#region Replace Left Right

	private void RewriteRangeBoundaries(ref string parameter, ref string parameter1)
	{
		int right = parameter.IndexOf(GetCellColorNames()[SeparatorIndex]);
		int repalce = parameter.IndexOf(GetCellColorNames()[CloseDelimiterIndex]);

		// When both names are found, three pieces are cut out. These are the text from the
		// open-delimiter length up to the separator name, the text between the separator and close
		// names, and the rest after the close name. Each of the pieces goes into the format
		// template along with the list separator.
		if (repalce > -1 && right > -1)
		{
			int leftLength = GetCellColorNames()[OpenDelimiterIndex].Length;
			int addLeft = right - leftLength;
			int leftIndex = right + GetCellColorNames()[SeparatorIndex].Length;
			int addRight = repalce - leftIndex;
			int rightIndex = repalce + GetCellColorNames()[CloseDelimiterIndex].Length;
			int rightLength = parameter1.Length - rightIndex;
			parameter1 = string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2), parameter1.Substring(leftLength, addLeft), parameter1.Substring(leftIndex, addRight), parameter1.Substring(rightIndex, rightLength), GetListSeparator());
			parameter = string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2), parameter.Substring(leftLength, addLeft), parameter.Substring(leftIndex, addRight), parameter.Substring(rightIndex, rightLength), GetListSeparator());
			return;
		}

		// Only the separator name was found, so the text before it and the text after it are
		// formatted instead.
		if (right > -1)
		{
			int subStr1 = 0;
			int subStr2 = right;
			int subStr3 = right + GetCellColorNames()[SeparatorIndex].Length;
			int subStr4 = parameter1.Length - subStr3;

			parameter1 = string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2), parameter1.Substring(subStr1, subStr2), parameter1.Substring(subStr3, subStr4), GetListSeparator());
			parameter = string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2), parameter.Substring(subStr1, subStr2), parameter.Substring(subStr3, subStr4), GetListSeparator());
		}
	}

	#endregion

	#region Replace

	private void ResolveFormulaReferences(ref string parameter)
	{
		int index = parameter.IndexOf(')');
		if (index == -1)
			ResolveNamedReferences(ref parameter);

		while (index > -1)
		{
			int depth = 0;
			int start = index - 1;
			// Because index is the first ')', no ')' precedes it, so the nearest preceding '(' is
			// its match. When there is none, an ArgumentException is thrown.
			while (start > -1)
			{
				if (parameter[start] == '(' && depth == 0)
					break;
				if (parameter[start] == ')')
					depth++;
				start--;
			}

			if (start == -1)
				throw new ArgumentException(ErrorMessages[ErrorIndex]);

			int nameStart = start - 1;
			// Walks back over letters, digits and IdentifierChars to find the name in front of the
			// parenthesis.
			while (nameStart > -1 && (char.IsLetterOrDigit(parameter[nameStart]) || IdentifierChars.IndexOf(parameter[nameStart]) > -1))
				nameStart--;

			int nameLength = start - nameStart - 1;

			// A defined name is prefixed with 'q' and its parentheses are swapped for other
			// characters, so the next IndexOf(')') moves on to a later parenthesis.
			if (nameLength > 0 && GetNameDefinitions()[parameter.Substring(nameStart + 1, nameLength)] != null)
			{
				string arguments = parameter.Substring(start, index - start + 1);
				ResolveNamedReferences(ref arguments);
				parameter = string.Concat(new object[]
				{
					parameter.Substring(0, nameStart + 1),
					'q',
					parameter.Substring(nameStart + 1, nameLength),
					arguments.Replace('(', OpenParenReplacement).Replace(')', SeparatorChar),
					parameter.Substring(index + 1)
				});
			}
			else if (nameLength > 0)
			{
				if (ReferenceResolved == null)
					throw new ArgumentException(ErrorMessages[ReferenceErrorIndex2] + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17) + parameter.Substring(nameStart + 1, nameLength));

				// The reference is qualified by CurrentKey's sheet, or by this engine when
				// CurrentKey has no sheet name. Then the sheet-engine key that equals that engine
				// is prepended with '!' and reported through ReferenceResolved.
				FormulaCache key = GetThreadContext(formulaEngine);
				IFormulaEngine sheet = formulaEngine;
				string sheetName = ExtractDelimited(CurrentKey);
				string sheetRange = CurrentKey;

				if (sheetName.Length > 0)
				{
					sheet = key.EnginesByName[sheetName] as IFormulaEngine;
					sheetRange = sheetRange.Substring(sheetRange.LastIndexOf('!') + 1);
				}

				foreach (string name in key.SheetEngines.Keys)
				{
					if (key.SheetEngines[name].Equals(sheet))
					{
						sheetRange = name + '!' + sheetRange;
						break;
					}
				}

				NameChangedEventArgs args = new NameChangedEventArgs();
				args.OldName = parameter.Substring(nameStart + 1, nameLength);
				args.NewName = sheetRange;
				ReferenceResolved.Invoke(this, args);
			}
			else
			{
				// A bare group has its parentheses turned into braces so that the loop passes it.
				// The braces are turned back into parentheses after the loop.
				string text = parameter.Substring(0, start) + '{' + parameter.Substring(start + 1, index - start - 1) + '}' + parameter.Substring(index + 1);
				ResolveNamedReferences(ref text);
				parameter = text;
			}

			index = parameter.IndexOf(')');
		}

		parameter = parameter.Replace('{', '(').Replace('}', ')');
	}

	#endregion
}
