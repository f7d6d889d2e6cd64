internal partial class CellBlockWriter
{
	/// <summary>
	/// Parses A1-style text into a zero-based row and column. The four ref flags are only ever set
	/// to true, so callers must reset them first. Whole-row and whole-column forms return
	/// allowPartial.
	/// </summary>
	internal static bool TryParseReference(string reference, out int row, out int column, bool allowPartial, ref bool rowAbsolute, ref bool columnAbsolute, ref bool isRowOnly, ref bool isColumnOnly)
	{
		row = 0;
		column = 0;
		int digitIndex = 0;
		string columnText;
		if (reference.Length == 0)
		{
			return false;
		}
		// A leading '$' marks an absolute column or, when a digit follows it, an absolute whole
		// row, so "$5" gives row 4.
		if (reference[0] == '$')
		{
			if (reference.Length > 1 && char.IsDigit(reference, 1))
			{
				rowAbsolute = true;
				isRowOnly = true;
				row = int.Parse(reference.Substring(1)) - 1;
				return allowPartial;
			}
			columnAbsolute = true;
			// The search starts at index 2 because index 1 is already known not to be a digit.
			for (int i = 2; i < reference.Length; i++)
			{
				if (char.IsDigit(reference, i))
				{
					digitIndex = i;
					break;
				}
			}
			if (digitIndex == 0)
			{
				if (reference.Length > 4)
				{
					return false;
				}
				if (reference.Length == 1)
				{
					return false;
				}
				isColumnOnly = true;
				column = DateConverter.ashx(reference.Substring(1));
				return allowPartial;
			}
			// A '$' just before the first digit makes the row absolute: for "$B$7", digitIndex is
			// 3, columnText is "B" and row is 6.
			if (reference[digitIndex - 1] == '$')
			{
				columnText = reference.Substring(1, digitIndex - 2);
				rowAbsolute = true;
			}
			else
			{
				columnText = reference.Substring(1, digitIndex - 1);
			}
			row = int.Parse(reference.Substring(digitIndex)) - 1;
			column = DateConverter.ashx(columnText);
			return column <= 255;
		}
		if (char.IsDigit(reference, 0))
		{
			isRowOnly = true;
			row = int.Parse(reference) - 1;
			return allowPartial;
		}
		for (int i = 1; i < reference.Length; i++)
		{
			if (char.IsDigit(reference, i))
			{
				digitIndex = i;
				break;
			}
		}
		if (digitIndex == 0)
		{
			// With no digits, at most three letters form a whole-column reference.
			if (reference.Length > 3)
			{
				return false;
			}
			isColumnOnly = true;
			column = DateConverter.ashx(reference);
			return allowPartial;
		}
		if (reference[digitIndex - 1] == '$')
		{
			columnText = reference.Substring(0, digitIndex - 1);
			rowAbsolute = true;
		}
		else
		{
			columnText = reference.Substring(0, digitIndex);
		}
		if (columnText.Length > 3)
		{
			return false;
		}
		string rowText = reference.Substring(digitIndex);
		// Any non-digit after the row's first digit, as in "A1x", fails the parse.
		for (int i = 0; i < rowText.Length; i++)
		{
			if (!char.IsDigit(rowText, i))
			{
				return false;
			}
		}
		// The row text is one-based, so "AB12" yields row 11.
		row = int.Parse(rowText) - 1;
		column = DateConverter.ashx(columnText);
		return column <= 255;
	}

	static CellBlockWriter()
	{
		int methodToken = 15;
		// The operator characters and DefaultText are set once, when the type is first used.
		OperatorChars = new char[11]
		{
			'+',
			'-',
			'*',
			'/',
			'<',
			'>',
			'=',
			'^',
			'&',
			'(',
			')'
		};
		DefaultText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", methodToken);
	}
}
