/*
 * Converts spreadsheet text between forms: it splits header and footer text on &L/&C/&R codes,
 * writes colors as separated or '#'-prefixed strings, converts millimeters to points, serializes
 * cell and formula records through RecordSerializer, and translates formulas between A1 and R1C1
 * reference styles. The two formula translators scan the text by hand. Each keeps a running start
 * index of text not yet copied and passes each token that looks like a reference to a helper,
 * which appends its rewritten form to a shared StringBuilder. Both take the anchor cell as a
 * zero-based row and column, with -1 meaning there is no anchor. Bad references in the R1C1-to-A1
 * direction end in a CriteriaException carrying StatusCode.InvalidReference.
 */
using System;
using System.Drawing;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Stateless helpers; every member is static, so calls can be made in any order.
/// </summary>
internal class StringSplitter
{
	public const double MillimetersPerInch = 25.4;

	public const double CentimetersPerInch = 2.54;

	/// <summary>
	/// Returns three slots indexed 0, 1 and 2 for the codes L, C and R, in either case. Text before
	/// the first code goes to slot 1, and a slot stays null when no text follows its code. For
	/// example, "&amp;Lleft&amp;Rright" gives {"left", null, "right"}.
	/// </summary>
	internal static string[] SplitSections(string text)
	{
		string[] sections = new string[3];
		int section = 1;
		int start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			// A '&' as the last character cannot start a code, so it stays as ordinary text.
			if (text[i] != '&' || i + 1 >= text.Length)
			{
				continue;
			}
			int next;
			switch (text[i + 1])
			{
			case 'l':
			case 'L':
				next = 0;
				break;
			case 'c':
			case 'C':
				next = 1;
				break;
			case 'r':
			case 'R':
				next = 2;
				break;
			// Any other letter after '&' is left inside the current section's text.
			default:
				continue;
			}
			// Two codes in a row, or a code at index 0, leave nothing to store, so the slot is not
			// overwritten with an empty string.
			if (i - start > 0)
			{
				sections[section] = text.Substring(start, i - start);
			}
			section = next;
			// Skips the two-character code itself.
			start = i + 2;
		}
		// Stores the text after the final code; a repeated code overwrites its earlier slot.
		if (start < text.Length)
		{
			sections[section] = text.Substring(start);
		}
		return sections;
	}

	/// <summary>
	/// The result starts with a prefix from the string table, followed by R, G and B, each preceded
	/// by the separator. Alpha is not written.
	/// </summary>
	public static string ColorToString(Color color, char separator)
	{
		StringBuilder stringBuilder = new StringBuilder(RecordTableEnumerator.GetString("", 4), 64);
		stringBuilder.Append(separator);
		stringBuilder.Append(color.R);
		stringBuilder.Append(separator);
		stringBuilder.Append(color.G);
		stringBuilder.Append(separator);
		stringBuilder.Append(color.B);
		return stringBuilder.ToString();
	}

	public static bool AreAllNull(object[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] != null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Writes '#' followed by each channel formatted by ValueConverter2.IntegerToGroupedString, in
	/// R, G, B order.
	/// </summary>
	public static string ColorToHex(Color color)
	{
		StringBuilder stringBuilder = new StringBuilder(8);
		stringBuilder.Append('#');
		stringBuilder.Append(ValueConverter2.IntegerToGroupedString(color.R));
		stringBuilder.Append(ValueConverter2.IntegerToGroupedString(color.G));
		stringBuilder.Append(ValueConverter2.IntegerToGroupedString(color.B));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// There are 72 points to an inch and 25.4 millimeters to an inch, so 25.4 mm gives 72.0.
	/// </summary>
	public static double MillimetersToPoints(double value)
	{
		return value * 72.0 / 25.4;
	}

	public static string SerializeCell(Cell cell)
	{
		RecordSerializer serializer = new RecordSerializer(cell.Context().Context());
		return serializer.Serialize(cell);
	}

	/// <summary>
	/// Returns null when the host has no ranges. Otherwise slot 0 holds the serialized formula
	/// bytes and slot 1 the value bytes, both placed at the host's top-left cell.
	/// </summary>
	public static string[] SerializeFormulaCell(FormulaCell3 formulaCell)
	{
		// Called before FormulaBytes and ValueBytes are read below.
		formulaCell.RefreshEncodedForms();
		RecordSerializer serializer = new RecordSerializer(formulaCell.Host.Counter.Records());
		int count = formulaCell.Host.RangeCount;
		if (count == 0)
		{
			return null;
		}
		int[] firstCell = formulaCell.Host.GetTopLeft();
		int row = firstCell[0];
		int column = firstCell[1];
		string[] result = new string[2];
		if (formulaCell.FormulaBytes != null)
		{
			result[0] = serializer.SerializeRange(-1, formulaCell.FormulaBytes, row, column, true);
		}
		// Value bytes are serialized only for the None and Between kinds; for any other kind slot
		// 1 stays null.
		if (formulaCell.ValueBytes != null && (formulaCell.Kind == PhaseKind.None || formulaCell.Kind == PhaseKind.Between))
		{
			result[1] = serializer.SerializeRange(-1, formulaCell.ValueBytes, row, column, true);
		}
		return result;
	}

	/// <summary>
	/// Slot 0 comes from TextBytes and slot 1 from FormulaBytes. Unlike SerializeFormulaCell, this
	/// passes 0 rather than -1 as the first argument.
	/// </summary>
	public static string[] SerializeSharedFormula(SharedFormula formula, Worksheet2 worksheet)
	{
		int row;
		int column;
		formula.GetRangeBounds(out row, out column);
		RecordSerializer serializer = new RecordSerializer(worksheet.Records());
		int count = formula.Ranges.Count;
		if (count == 0)
		{
			return null;
		}
		string[] result = new string[2];
		if (formula.TextBytes != null)
		{
			result[0] = serializer.SerializeRange(0, formula.TextBytes, row, column, true);
		}
		if (formula.FormulaBytes != null)
		{
			result[1] = serializer.SerializeRange(0, formula.FormulaBytes, row, column, true);
		}
		return result;
	}

	/// <summary>
	/// Returns null when the record carries no data.
	/// </summary>
	public static string SerializeCellRecord(CellRecord record, WorkbookContext context)
	{
		RecordSerializer serializer = new RecordSerializer(context);
		if (record.Data() != null)
		{
			return serializer.SerializeSpan(-1, -1, record.Data(), 0, 0, true);
		}
		return null;
	}

	/// <summary>
	/// row and column are the zero-based anchor cell used to make relative offsets. When either is
	/// -1, that part of each reference is written as an absolute number.
	/// </summary>
	public static string ConvertA1ToR1C1(string formula, int row, int column)
	{
		// A formula with this prefix is not translated; only the prefix text is returned.
		if (formula.StartsWith("_xlfn."))
		{
			return "_xlfn.";
		}
		StringBuilder builder = new StringBuilder();
		int start = 0;
		// last is the index of the final character already emitted; anything after it is flushed
		// at the end.
		int last = -1;
		for (int i = 0; i < formula.Length; i++)
		{
			char c = formula[i];
			// Skips a double-quoted literal up to its closing quote, so digits inside it are not
			// taken as row numbers.
			if (c == '"')
			{
				i++;
				while (i < formula.Length && formula[i] != '"')
				{
					i++;
				}
				continue;
			}
			// Each reference is found by its digits. The letters and '$' in front of those digits
			// are then collected by scanning backward.
			if (!char.IsDigit(c))
			{
				continue;
			}
			bool isSheetIndex = false;
			int refStart = start;
			int refEnd = formula.Length - 1;
			for (int j = i + 1; j < formula.Length; j++)
			{
				char next = formula[j];
				if (!char.IsDigit(next))
				{
					// A digit run followed by '!' is treated as a sheet index and copied through
					// the '!' unchanged.
					isSheetIndex = next == '!';
					refEnd = j - 1;
					break;
				}
			}
			if (isSheetIndex)
			{
				// Copies from start through refEnd + 1, the '!', which is refEnd - start + 2
				// characters.
				builder.Append(formula, start, refEnd - start + 2);
				start = refEnd + 2;
				i = refEnd + 1;
				last = i;
				continue;
			}
			for (int k = i - 1; k >= 0 && (char.IsLetter(formula, k) || formula[k] == '$'); k--)
			{
				refStart = k;
			}
			// Text between the previous token and this reference may still hold "$letters" column
			// tokens, so it goes through AppendColumnReferences rather than a plain copy.
			if (refStart != start)
			{
				AppendColumnReferences(builder, formula, start, refStart - 1);
			}
			// An underscore next to the token means it is part of a name, so it is copied as it
			// stands.
			if ((refStart > 0 && formula[refStart - 1] == '_') || (refEnd < formula.Length - 1 && formula[refEnd + 1] == '_'))
			{
				builder.Append(formula, refStart, refEnd - refStart + 1);
			}
			else
			{
				AppendCellReference(builder, formula, refStart, refEnd, row, column);
			}
			i = refEnd;
			start = refEnd + 1;
			last = refEnd;
		}
		if (last != formula.Length - 1)
		{
			AppendColumnReferences(builder, formula, last + 1, formula.Length - 1);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Copies formula[start..end] and rewrites each '$' followed by letters as C plus the one-based
	/// column, so "$B" becomes "C2".
	/// </summary>
	private static void AppendColumnReferences(StringBuilder builder, string formula, int start, int end)
	{
		for (int i = start; i <= end; i++)
		{
			if (formula[i] == '$' && i != end && char.IsLetter(formula[i + 1]))
			{
				int lettersEnd = end;
				// The letter run ends before the first non-letter, or at end when letters run to
				// the end of the range.
				for (int j = i + 2; j <= end; j++)
				{
					if (!char.IsLetter(formula[j]))
					{
						lettersEnd = j - 1;
						break;
					}
				}
				int columnIndex = ParseColumnIndex(formula, i + 1, lettersEnd);
				builder.Append('C');
				builder.Append(columnIndex + 1);
				i = lettersEnd;
			}
			else
			{
				builder.Append(formula[i]);
			}
		}
	}

	/// <summary>
	/// Rewrites one A1 token such as "B7", "$B$7" or "$7". With anchor row 4 and column 0, "B7"
	/// becomes R[2]C[1], because 7 - 4 - 1 = 2 and column index 1 - 0 = 1.
	/// </summary>
	private static void AppendCellReference(StringBuilder builder, string formula, int start, int end, int row, int column)
	{
		bool rowAbsolute = false;
		bool columnAbsolute = formula[start] == '$';
		if (columnAbsolute)
		{
			start++;
			// A '$' followed directly by digits is a row-only reference, emitted as R and the
			// digits.
			if (char.IsDigit(formula[start]))
			{
				builder.Append('R');
				builder.Append(formula, start, end - start + 1);
				return;
			}
		}
		if (!char.IsLetter(formula[start]))
		{
			AppendColumnReferences(builder, formula, start, end);
			return;
		}
		int columnEnd = -1;
		int rowStart = -1;
		// The column letters end at the first digit, or at a '$' that marks the row as absolute.
		for (int i = start + 1; i <= end; i++)
		{
			char c = formula[i];
			if (char.IsDigit(c))
			{
				columnEnd = i - 1;
				rowStart = i;
				break;
			}
			if (c == '$')
			{
				columnEnd = i - 1;
				rowAbsolute = true;
				rowStart = i + 1;
				break;
			}
		}
		// Tokens with no row digits or more than four column letters are not cell references; they
		// get the column-token treatment instead.
		if (columnEnd == -1 || rowStart == -1 || rowStart > end || columnEnd - start > 3)
		{
			AppendColumnReferences(builder, formula, start, end);
			return;
		}
		builder.Append('R');
		int rowNumber = int.Parse(formula.Substring(rowStart, end - rowStart + 1));
		if (rowAbsolute || row == -1)
		{
			builder.Append(rowNumber);
		}
		else
		{
			builder.Append('[');
			// The anchor row is zero-based, so its one-based number is row + 1, and the offset is
			// rowNumber - (row + 1).
			builder.Append(rowNumber - row - 1);
			builder.Append(']');
		}
		builder.Append('C');
		int columnIndex = ParseColumnIndex(formula, start, columnEnd);
		if (columnAbsolute || column == -1)
		{
			builder.Append(columnIndex + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(columnIndex - column);
			builder.Append(']');
		}
	}

	/// <summary>
	/// Reads one or two letters as a base-26 column in either case and returns it zero-based: "A"
	/// gives 0, "AB" gives 1 * 26 + 2 - 1 = 27. It throws ApplicationException for null text, an
	/// empty or longer span, or a non-letter.
	/// </summary>
	private static int ParseColumnIndex(string text, int start, int end)
	{
		if (text == null || start > end || end - start > 1)
		{
			throw new ApplicationException(RecordTableEnumerator.GetString("", 0) + text);
		}
		int columnIndex = 0;
		for (int i = start; i <= end; i++)
		{
			char c = text[i];
			if (c >= 'A' && c <= 'Z')
			{
				columnIndex = columnIndex * 26 + c - 'A' + 1;
			}
			else if (c >= 'a' && c <= 'z')
			{
				columnIndex = columnIndex * 26 + c - 'a' + 1;
			}
			else
			{
				throw new ApplicationException(RecordTableEnumerator.GetString("", 0) + text);
			}
		}
		if (columnIndex > 0)
		{
			columnIndex--;
		}
		return columnIndex;
	}

	/// <summary>
	/// Translates R1C1 references back to A1 form, copying other text unchanged from start. Tokens
	/// beginning with R cover cells and whole rows; tokens beginning with C cover whole columns.
	/// </summary>
	public static string ConvertR1C1ToA1(string formula, int row, int column)
	{
		StringBuilder builder = new StringBuilder();
		int start = 0;
		int last = -1;
		for (int i = 0; i < formula.Length; i++)
		{
			char c = formula[i];
			switch (c)
			{
			// Text inside double or single quotes is scanned past so that it is not translated.
			case '"':
			case '\'':
				i++;
				while (i < formula.Length)
				{
					if (formula[i] == c && (i + 1 >= formula.Length || formula[i + 1] != c))
					{
						break;
					}
					i++;
				}
				break;
			case 'R':
			case 'r':
			{
				// An R preceded by a letter or underscore is inside a name, and an R followed by a
				// letter other than C starts a word, so both are left as text.
				if (i > 0 && (char.IsLetter(formula[i - 1]) || formula[i - 1] == '_'))
				{
					break;
				}
				if (i + 1 < formula.Length && char.IsLetter(formula[i + 1]) && formula[i + 1] != 'C' && formula[i + 1] != 'c')
				{
					break;
				}
				if (i != start)
				{
					builder.Append(formula, start, i - start);
				}
				int end = formula.Length - 1;
				bool inBracket = false;
				// The token runs to the first character outside brackets that is not a letter or
				// digit, so "R[-1]C2" is read whole.
				for (int j = i + 1; j < formula.Length; j++)
				{
					char next = formula[j];
					if (next == '[')
					{
						inBracket = true;
					}
					else if (next == ']')
					{
						inBracket = false;
					}
					else if (!inBracket && !char.IsLetterOrDigit(next))
					{
						end = j - 1;
						break;
					}
				}
				// A '[' that is never closed makes the reference invalid.
				if (inBracket)
				{
					ThrowInvalidReference(formula, row, column);
				}
				ConvertRowReference(builder, formula, i, ref end, row, column);
				i = end;
				start = end + 1;
				last = end;
				break;
			}
			case 'C':
			case 'c':
			{
				if (i > 0 && char.IsLetter(formula[i - 1]))
				{
					break;
				}
				// A column token is C followed by a digit or '['. The bare form "C:C" is also
				// accepted.
				bool isColumn = i + 1 < formula.Length && (char.IsDigit(formula[i + 1]) || formula[i + 1] == '[');
				if (!isColumn)
				{
					isColumn = i + 2 < formula.Length && formula[i + 1] == ':' && formula[i + 2] == 'C';
				}
				// When the helper declines the token, start and last stay put, so the C is later
				// copied as plain text.
				if (isColumn && ConvertColumnReference(builder, formula, start, ref i, row, column))
				{
					start = i + 1;
					last = i;
				}
				break;
			}
			}
		}
		if (last != formula.Length - 1)
		{
			builder.Append(formula, last + 1, formula.Length - last - 1);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Finds where a column token ends, including a "C..:C.." range. It then writes a whole-column
	/// reference and moves index to the token's last character. It returns false, writing nothing,
	/// for an unbracketed single token followed by '.'.
	/// </summary>
	private static bool ConvertColumnReference(StringBuilder builder, string formula, int start, ref int index, int row, int column)
	{
		bool inBracket = false;
		bool isRange = false;
		int firstEnd = formula.Length - 1;
		int lastEnd = formula.Length - 1;
		bool hasBracket = false;
		for (int i = index + 1; i < formula.Length; i++)
		{
			char c = formula[i];
			if (c == '[')
			{
				inBracket = true;
				hasBracket = true;
				continue;
			}
			if (c == ']')
			{
				inBracket = false;
				continue;
			}
			if (inBracket)
			{
				continue;
			}
			// The ':' that joins a column range is found only outside brackets; firstEnd marks
			// where the first half ends.
			if (c == ':' && i + 1 < formula.Length && (formula[i + 1] == 'C' || formula[i + 1] == 'c'))
			{
				firstEnd = i - 1;
				isRange = true;
				i++;
				continue;
			}
			if (char.IsDigit(c))
			{
				continue;
			}
			lastEnd = i - 1;
			if (!isRange)
			{
				firstEnd = i - 1;
			}
			break;
		}
		if (!hasBracket && !isRange && firstEnd + 1 < formula.Length && formula[firstEnd + 1] == '.')
		{
			return false;
		}
		if (start != index)
		{
			builder.Append(formula, start, index - start);
		}
		int columnIndex = 0;
		// The second pass writes ':' and then either the second half of the range or the same
		// column again, so a single column yields a "X:X" form.
		for (int part = 0; part < 2; part++)
		{
			bool isPlain = true;
			if (part == 1)
			{
				builder.Append(':');
				if (!isRange)
				{
					AppendColumnLetters(builder, columnIndex);
					break;
				}
				index = firstEnd + 2;
				firstEnd = lastEnd;
			}
			int position = index;
			if (position != firstEnd && formula[position + 1] == '[')
			{
				isPlain = false;
			}
			try
			{
				if (!isPlain && column != -1)
				{
					// A relative offset is added to the anchor column; with column 2, "C[-1]"
					// gives index 1. Valid indexes run from 0 to 16383.
					columnIndex = column + int.Parse(formula.Substring(position + 2, firstEnd - position - 2));
					if (columnIndex > 16383 || columnIndex < 0)
					{
						ThrowInvalidReference(formula, row, column);
					}
					AppendColumnLetters(builder, columnIndex);
				}
				else if (position == firstEnd)
				{
					if (column != -1)
					{
						AppendColumnLetters(builder, column);
					}
					else
					{
						builder.Append('A');
					}
				}
				else
				{
					builder.Append('$');
					if (isPlain)
					{
						// An absolute "Cn" is one-based, so n - 1 is passed on.
						columnIndex = int.Parse(formula.Substring(position + 1, firstEnd - position)) - 1;
					}
					else
					{
						columnIndex = int.Parse(formula.Substring(position + 2, firstEnd - position - 2)) - 1;
					}
					if (columnIndex > 16383 || columnIndex < 0)
					{
						ThrowInvalidReference(formula, row, column);
					}
					AppendColumnLetters(builder, columnIndex);
				}
			}
			catch (Exception)
			{
				ThrowInvalidReference(formula, row, column);
			}
		}
		index = lastEnd;
		return true;
	}

	/// <summary>
	/// Handles three shapes in turn: a cell token containing C, a single whole row, and a row range
	/// joined by ':'. The cell form writes column letters first, then the row number.
	/// </summary>
	private static void ConvertRowReference(StringBuilder builder, string formula, int start, ref int end, int row, int column)
	{
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		int columnPosition = -1;
		for (int i = start; i <= end; i++)
		{
			if (formula[i] == 'C' || formula[i] == 'c')
			{
				columnPosition = i;
				break;
			}
		}
		int rowPosition = start;
		if (columnPosition != -1)
		{
			if (formula[rowPosition + 1] == '[')
			{
				rowAbsolute = false;
			}
			if (columnPosition != end && formula[columnPosition + 1] == '[')
			{
				columnAbsolute = false;
			}
			try
			{
				if (!columnAbsolute)
				{
					// The offset text lies between "C[" and "]".
					int columnIndex = column + int.Parse(formula.Substring(columnPosition + 2, end - columnPosition - 2));
					if (columnIndex > 16383 || columnIndex < 0)
					{
						ThrowInvalidReference(formula, row, column);
					}
					AppendColumnLetters(builder, columnIndex);
				}
				else if (columnPosition != end)
				{
					builder.Append('$');
					int columnIndex = int.Parse(formula.Substring(columnPosition + 1, end - columnPosition)) - 1;
					if (columnIndex > 16383 || columnIndex < 0)
					{
						ThrowInvalidReference(formula, row, column);
					}
					AppendColumnLetters(builder, columnIndex);
				}
				else if (column != -1)
				{
					AppendColumnLetters(builder, column);
				}
				else
				{
					builder.Append('A');
				}
				if (!rowAbsolute)
				{
					// The offset text lies between "R[" and the "]" just before C. The result is
					// one-based: with row 4, "R[-1]" gives 4 - 1 + 1 = 4. Valid rows run from 1 to
					// 1048575.
					int rowNumber = row + int.Parse(formula.Substring(rowPosition + 2, columnPosition - rowPosition - 3)) + 1;
					if (rowNumber > 1048575 || rowNumber < 1)
					{
						ThrowInvalidReference(formula, row, column);
					}
					builder.Append(rowNumber);
				}
				else if (rowPosition + 1 != columnPosition)
				{
					builder.Append('$');
					int rowNumber = int.Parse(formula.Substring(rowPosition + 1, columnPosition - rowPosition - 1));
					if (rowNumber > 1048575 || rowNumber < 1)
					{
						ThrowInvalidReference(formula, row, column);
					}
					builder.Append(rowNumber);
				}
				else if (row != -1)
				{
					builder.Append(row + 1);
				}
				else
				{
					builder.Append('1');
				}
			}
			catch (Exception)
			{
				ThrowInvalidReference(formula, row, column);
			}
			return;
		}
		// A lone row with no ':' after it becomes a whole-row range: "R3" gives "$3:$3", and with
		// anchor row 4 "R[2]" gives "7:7".
		if (end + 1 == formula.Length || formula[end + 1] != ':')
		{
			if (formula[rowPosition + 1] == '[' || rowPosition == end)
			{
				rowAbsolute = false;
			}
			int rowNumber = 0;
			if (!rowAbsolute && row != -1)
			{
				rowNumber = row + 1;
				if (end > rowPosition + 2)
				{
					rowNumber += int.Parse(formula.Substring(rowPosition + 2, end - rowPosition - 2));
				}
				if (rowNumber > 1048575 || rowNumber < 1)
				{
					ThrowInvalidReference(formula, row, column);
				}
			}
			else
			{
				builder.Append('$');
				if (end > rowPosition)
				{
					rowNumber = int.Parse(formula.Substring(rowPosition + 1, end - rowPosition));
				}
				if (rowNumber > 1048575 || rowNumber < 1)
				{
					ThrowInvalidReference(formula, row, column);
				}
			}
			builder.Append(rowNumber);
			builder.Append(':');
			if (rowAbsolute || row == -1)
			{
				builder.Append('$');
			}
			builder.Append(rowNumber);
			return;
		}
		for (int part = 0; part < 2; part++)
		{
			if (part == 1)
			{
				builder.Append(':');
				// Skips the ':' to reach the second row token, then finds its end at the first
				// non-digit outside brackets.
				rowPosition = end + 2;
				bool inBracket = false;
				for (int n = rowPosition + 1; n < formula.Length; n++)
				{
					char c = formula[n];
					if (c == '[')
					{
						inBracket = true;
					}
					else if (c == ']')
					{
						inBracket = false;
					}
					else if (!inBracket && !char.IsDigit(c))
					{
						end = n - 1;
						break;
					}
				}
				// When no such character is found, the token runs to the end of the formula.
				if (rowPosition > end)
				{
					end = formula.Length - 1;
				}
			}
			if (formula[rowPosition + 1] == '[' || formula[rowPosition + 1] == ':')
			{
				rowAbsolute = false;
			}
			if (rowAbsolute || row == -1)
			{
				builder.Append('$');
				int rowNumber = 0;
				if (end > rowPosition)
				{
					rowNumber = int.Parse(formula.Substring(rowPosition + 1, end - rowPosition));
				}
				if (rowNumber > 1048575 || rowNumber < 1)
				{
					ThrowInvalidReference(formula, row, column);
				}
				builder.Append(rowNumber);
			}
			else
			{
				int rowNumber = row + 1;
				if (end > rowPosition + 2)
				{
					rowNumber += int.Parse(formula.Substring(rowPosition + 2, end - rowPosition - 2));
				}
				if (rowNumber > 1048575 || rowNumber < 1)
				{
					ThrowInvalidReference(formula, row, column);
				}
				builder.Append(rowNumber);
			}
		}
	}

	/// <summary>
	/// Callers pass a zero-based column index; for example, C1 arrives as 0.
	/// </summary>
	private static void AppendColumnLetters(StringBuilder builder, int column)
	{
		builder.Append(FormatDetector.ColumnNumberToLetters(column));
	}

	/// <summary>
	/// The message combines string-table text, the anchor address and the formula, and the
	/// exception carries StatusCode.InvalidReference.
	/// </summary>
	private static void ThrowInvalidReference(string formula, int row, int column)
	{
		throw new CriteriaException(StatusCode.InvalidReference, RecordTableEnumerator.GetString("", 7) + FormatDetector.FormatCellAddress(row, column) + RecordTableEnumerator.GetString("", 7) + formula);
	}

	/// <summary>
	/// Appends the R1C1 form of uppercase A1 addresses to builder: "B3:D5" becomes R3C then the
	/// column number, then ':', then R5C and its column number. The column number is
	/// ColumnLettersToIndex plus one. Characters other than ':' are not copied.
	/// </summary>
	public static void ConvertRangeAddress(string address, StringBuilder builder)
	{
		int lettersStart = -1;
		int digitsStart = -1;
		int end = -1;
		for (int i = 0; i < address.Length; i++)
		{
			char c = address[i];
			if (c >= 'A' && c <= 'Z')
			{
				if (lettersStart == -1)
				{
					lettersStart = i;
				}
			}
			else if (c >= '0' && c <= '9')
			{
				if (digitsStart == -1)
				{
					digitsStart = i;
				}
			}
			else
			{
				end = i;
			}
			if (i == address.Length - 1)
			{
				end = i + 1;
			}
			// An address is emitted only when letters come before digits and at least one digit
			// comes before the end mark.
			if (lettersStart != -1 && digitsStart - lettersStart > 0 && end - digitsStart > 0)
			{
				string rowText = address.Substring(digitsStart, end - digitsStart);
				string columnText = address.Substring(lettersStart, digitsStart - lettersStart);
				builder.Append('R');
				builder.Append(rowText);
				builder.Append('C');
				builder.Append(FormatDetector.ColumnLettersToIndex(columnText) + 1);
			}
			if (c == ':')
			{
				builder.Append(c);
			}
			// Any separator, or the end of the text, resets the scan so the next address starts
			// fresh.
			if (end != -1)
			{
				lettersStart = -1;
				digitsStart = -1;
				end = -1;
			}
		}
	}

	public static bool IsNullOrEmpty(string text)
	{
		if (text == null || text.Length == 0)
		{
			return true;
		}
		return false;
	}
}
