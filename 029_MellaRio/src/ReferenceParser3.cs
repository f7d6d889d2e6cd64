/*
 * Turns a span of characters into an AreaRange, reading A1 references such as "$B$3" when
 * context.flp is set and R1C1 references otherwise. Parse picks the path, and each public wrapper
 * calls its low-level parser, which returns null on any unexpected character or out-of-range
 * value. When only a row or only a column was given, the wrapper then fills in the missing side
 * according to kind. Row limits come from context.fmk() and column limits from context.fml().
 * Relative R1C1 offsets are measured from context.CurrentRow and CurrentColumn, and all stored
 * positions are zero-based.
 */
using System;

internal class ReferenceParser3
{
	public static AreaRange Parse(ParseContext context, char[] chars, int index, int count, TokenKind2 kind)
	{
		if (context.flp)
			return ParseWithKind(context, chars, index, count, kind);
		return ParseWithoutKind(context, chars, index, count, kind);
	}

	public static AreaRange ParseWithKind(ParseContext context, char[] chars, int index, int count, TokenKind2 kind)
	{
		AreaRange area = ParseA1Reference(context, chars, index, count);
		if (area == null)
			return null;
		// When abdc() is negative, kind None rejects the reference, First fills in the first row
		// and Last fills in the row limit from the context.
		if (area.abdc() < 0)
		{
			switch (kind)
			{
				case TokenKind2.None:
					return null;
				case TokenKind2.First:
					SetRowToFirst(area);
					break;
				case TokenKind2.Last:
					SetRowFromContext(area, context);
					break;
			}
			return area;
		}
		if (area.abdf() < 0)
		{
			switch (kind)
			{
				case TokenKind2.None:
					return null;
				case TokenKind2.First:
					SetColumnToFirst(area);
					break;
				case TokenKind2.Last:
					SetColumnFromContext(area, context);
					break;
			}
		}
		return area;
	}

	/// <summary>
	/// Used for kind First by both wrappers. The true values go through the same bool overloads
	/// that the parsers feed their absolute flags into.
	/// </summary>
	private static void SetRowToFirst(AreaRange area)
	{
		area.abdd(0);
		area.abdd(true);
		area.abda(0);
		area.abdf(true);
	}

	private static void SetColumnToFirst(AreaRange area)
	{
		area.abdf(0);
		area.abdh(true);
		area.abdh(0);
		area.abdc(true);
	}

	private static void SetRowFromContext(AreaRange area, ParseContext context)
	{
		area.abdd(context.fmk());
		area.abdd(true);
		// abda receives whatever abdc() returns after the two calls above, so these calls must
		// stay in this order.
		area.abda(area.abdc());
		area.abdf(true);
	}

	private static void SetColumnFromContext(AreaRange area, ParseContext context)
	{
		area.abdf(context.fml());
		area.abdh(true);
		area.abdh(area.abdf());
		area.abdc(true);
	}

	public static AreaRange ParseA1Reference(ParseContext context, char[] chars, int index, int count)
	{
		// Precondition: index must be below count, because the first character is read before any
		// bound check.
		bool columnIsAbsolute = chars[index] == '$';
		if (columnIsAbsolute)
			index++;
		if (index >= count)
			return null;

		int column = 0;
		// The limit is one-based to match the running value. For example, "AB" gives 1, then
		// 1*26+2 = 28, which is later decremented to 27.
		int columnLimit = context.fml() + 1;
		char upperChar = char.ToUpper(chars[index]);
		while (upperChar >= 'A' && upperChar <= 'Z')
		{
			column = column * 26 + upperChar - 'A' + 1;
			// Rejecting as soon as the limit is passed also keeps long letter runs from
			// overflowing column.
			if (column > columnLimit)
				return null;
			index++;
			// Letters that reach the end of the input form a column-only reference whose abdd is
			// -1.
			if (index >= count)
			{
				AreaRange columnArea = new AreaRange();
				columnArea.abdd(-1);
				columnArea.abdf(column - 1);
				columnArea.abdh(columnIsAbsolute);
				columnArea.abdh(columnArea.abdf());
				columnArea.abdc(columnIsAbsolute);
				return columnArea;
			}
			upperChar = char.ToUpper(chars[index]);
		}
		// With no letters, column becomes -1, and a leading '$' then applies to the row, as in
		// "$5".
		column--;

		bool rowIsAbsolute;
		if (column >= 0)
		{
			rowIsAbsolute = chars[index] == '$';
			if (rowIsAbsolute)
			{
				index++;
				if (index >= count)
					return null;
			}
		}
		else
		{
			rowIsAbsolute = columnIsAbsolute;
		}

		int row = 0;
		int rowLimit = context.fmk() + 1;
		upperChar = char.ToUpper(chars[index]);
		for (;;)
		{
			// Any non-digit after the row starts, including trailing text, rejects the whole
			// reference.
			if (upperChar < '0' || upperChar > '9')
				return null;
			row = row * 10 + upperChar - '0';
			if (row > rowLimit)
				return null;
			index++;
			if (index >= count)
				break;
			upperChar = char.ToUpper(chars[index]);
		}
		// Row 0, as in "A0", is rejected, while "A12" stores row 11.
		if (row < 1)
			return null;

		AreaRange area = new AreaRange();
		area.abdf(column);
		area.abdh(columnIsAbsolute);
		area.abdd(row - 1);
		area.abdd(rowIsAbsolute);
		area.abdh(area.abdf());
		area.abdc(columnIsAbsolute);
		area.abda(area.abdc());
		area.abdf(rowIsAbsolute);
		return area;
	}

	public static AreaRange ParseWithoutKind(ParseContext context, char[] chars, int index, int count, TokenKind2 kind)
	{
		AreaRange area = ParseR1C1Reference(context, chars, index, count);
		if (area == null)
			return null;
		// Unlike ParseWithKind, kind None here widens a missing row or column to the full span
		// from 0 to fmk() or fml() instead of failing.
		if (area.abdc() < 0)
		{
			switch (kind)
			{
				case TokenKind2.None:
					area.abdd(0);
					area.abdd(true);
					area.abda(context.fmk());
					area.abdf(true);
					break;
				case TokenKind2.First:
					SetRowToFirst(area);
					break;
				case TokenKind2.Last:
					SetRowFromContext(area, context);
					break;
			}
			return area;
		}
		if (area.abdf() < 0)
		{
			switch (kind)
			{
				case TokenKind2.None:
					area.abdf(0);
					area.abdh(true);
					area.abdh(context.fml());
					area.abdc(true);
					break;
				case TokenKind2.First:
					SetColumnToFirst(area);
					break;
				case TokenKind2.Last:
					SetColumnFromContext(area, context);
					break;
			}
		}
		return area;
	}

	public static AreaRange ParseR1C1Reference(ParseContext context, char[] chars, int index, int count)
	{
		int row = -1;
		int column = -1;
		bool rowIsAbsolute = false;
		bool columnIsAbsolute = false;
		bool seenColumn = false;
		bool seenRow = false;
		bool isAbsolute = true;
		bool isNegative = false;
		int number = 0;
		bool noDigits = true;

		char rowChar;
		char columnChar;
		// When fmf() is true, the row and column letters become Z and S, and the other pair of
		// letters is rejected.
		if (!context.fmf())
		{
			rowChar = 'R';
			columnChar = 'C';
		}
		else
		{
			rowChar = 'Z';
			columnChar = 'S';
		}

		for (int position = index; position < count; position++)
		{
			char upperChar = char.ToUpper(chars[position]);
			switch (upperChar)
			{
				case '-':
					isNegative = true;
					break;
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					// Digits build one pending number that belongs to the row or column letter
					// seen last.
					number = number * 10 + upperChar - '0';
					noDigits = false;
					break;
				// '[' turns the pending number into a relative offset, and ']' is accepted and
				// ignored.
				case '[':
					isAbsolute = false;
					break;
				case ']':
					break;
				case 'R':
				case 'Z':
					if (upperChar != rowChar)
						return null;
					if (seenColumn)
						return null;
					seenRow = true;
					break;
				case 'C':
				case 'S':
					if (upperChar != columnChar)
						return null;
					// Reaching the column letter closes the row part. For example, "R[-2]C5" with
					// CurrentRow 10 gives row 8, then the state resets for the column number,
					// which becomes 4.
					if (seenRow)
					{
						// A bare letter with no digits means an offset of 0 from the current
						// position.
						if (noDigits)
							isAbsolute = false;
						rowIsAbsolute = isAbsolute;
						if (isAbsolute)
							row = number - 1;
						else
							row = context.CurrentRow + number * (isNegative ? -1 : 1);
						if (row > context.fmk())
							return null;
						isAbsolute = true;
						number = 0;
						isNegative = false;
						noDigits = true;
					}
					seenColumn = true;
					break;
				default:
					return null;
			}
		}

		// Whatever is still pending belongs to the column if a column letter was seen, otherwise
		// to the row. With neither letter, as in "5", parsing fails.
		if (noDigits)
			isAbsolute = false;
		if (seenColumn)
		{
			columnIsAbsolute = isAbsolute;
			if (isAbsolute)
				column = number - 1;
			else
				column = context.CurrentColumn + (isNegative ? -number : number);
			if (column > context.fml())
				return null;
		}
		else
		{
			if (!seenRow)
				return null;
			rowIsAbsolute = isAbsolute;
			if (isAbsolute)
				row = number - 1;
			else
				row = context.CurrentRow + (isNegative ? -number : number);
			if (row > context.fmk())
				return null;
		}

		// A side that never appeared stays -1 in abdd or abdf and its other setters are skipped,
		// leaving the wrappers to resolve it by kind.
		AreaRange area = new AreaRange();
		area.abdd(row);
		if (seenRow)
		{
			area.abdd(rowIsAbsolute);
			area.abda(row);
			area.abdf(rowIsAbsolute);
		}
		area.abdf(column);
		if (seenColumn)
		{
			area.abdh(columnIsAbsolute);
			area.abdh(column);
			area.abdc(columnIsAbsolute);
		}
		return area;
	}
}
