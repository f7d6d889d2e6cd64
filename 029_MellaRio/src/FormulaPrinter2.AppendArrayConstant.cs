/*
 * Turns parts of a binary formula record into formula text, writing into the shared builder kiu.
 * AppendArrayConstant reads from the shared position kiy and moves it forward; the other readers
 * take an explicit offset, and ProcessAttribute moves a ref position. The start of each operand in
 * kiu is kept in an ArrayList, and ProcessAttribute and JoinOperands insert text at entries taken
 * from its end. The cell and area formatters return reference text with '$' before each part whose
 * flag bit is clear; the shifted variants first add row and column offsets to the relative parts.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaPrinter2
{
	/// <summary>
	/// Appends the array constant at the current position to the formula text.
	/// </summary>
	/// <param name="bRecord">the formula data.</param>
	/// <param name="pValues">receives the text position where the array starts.</param>
	private void AppendArrayConstant(byte[] bRecord, ArrayList pValues)
	{
		// The text position is recorded before the opening brace, so later joins or wraps insert
		// in front of the whole constant.
		pValues.Add(kiu.Length);
		kiu.Append('{');
		// The layout is column count first, then row count, each a 32-bit integer.
		int columnCount = BitConverter.ToInt32(bRecord, kiy);
		kiy += 4;
		int rowCount = BitConverter.ToInt32(bRecord, kiy);
		kiy += 4;
		int remaining = bRecord.Length - kiy;
		// Each element takes at least one byte, so a count or a rows-times-columns product larger
		// than the bytes left cannot fit; negative counts are treated as zero in the product.
		if (rowCount > remaining || columnCount > remaining
			|| (long)Math.Max(rowCount, 0) * Math.Max(columnCount, 0) > remaining)
		{
			throw new ArgumentOutOfRangeException("bRecord");
		}
		// Elements are written row by row, with commas between columns and semicolons between
		// rows, so a 2x2 array of 1, 2, 3, 4 becomes {1,2;3,4}.
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				byte type = bRecord[kiy];
				switch (type)
				{
					case 0x00:  // number
						kiy++;
						// A number is a type byte followed by an 8-byte double, nine bytes in all;
						// Append formats it with the current culture.
						double val = BitConverter.ToDouble(bRecord, kiy);
						kiy += 8;
						kiu.Append(val);
						if (j != columnCount - 1)
						{
							kiu.Append(',');
						}
						break;
					case 0x01:  // string
						kiy++;
						// A string is a type byte, a 16-bit character count and that many UTF-16
						// characters. For example, a count of 3 moves kiy by 1 + 2 + 6 = 9 bytes.
						int length = BitConverter.ToUInt16(bRecord, kiy);
						// An empty string skips only the count and writes nothing, not even the
						// wrapping text.
						if (length == 0)
						{
							kiy += 2;
						}
						else
						{
							kiu.Append(RecordTableEnumerator.b("", 5));
							string text = Encoding.Unicode.GetString(bRecord, kiy + 2, length * 2);
							kiy += 2 + length * 2;
							kiu.Append(text);
							kiu.Append(RecordTableEnumerator.b("", 5));
						}
						if (j != columnCount - 1)
						{
							kiu.Append(',');
						}
						break;
					case 0x02:  // boolean
						// The value byte follows the type byte, and only 0x01 prints as True; the
						// element takes two bytes.
						kiu.Append(bRecord[kiy + 1] == 0x01);
						if (j != columnCount - 1)
						{
							kiu.Append(',');
						}
						kiy += 2;
						break;
					case 0x03:
						break;
					case 0x04:  // error
						// An error element takes five bytes, and only the byte after the type byte
						// is converted to text.
						kiu.Append(CodeConverter.ByteToText(bRecord[kiy + 1]));
						if (j != columnCount - 1)
						{
							kiu.Append(',');
						}
						kiy += 5;
						break;
					default:
						break;
				}
			}

			if (i != rowCount - 1)
			{
				kiu.Append(';');
			}
		}

		kiu.Append('}');
	}

	/// <summary>
	/// Handles an attribute token and advances the position past it.
	/// </summary>
	/// <param name="bRecord">the formula data.</param>
	/// <param name="pRefIndex">the position of the token; advanced past it.</param>
	/// <param name="values">the text positions of the operands written so far.</param>
	private void ProcessAttribute(byte[] bRecord, ref int pRefIndex, ArrayList values)
	{
		byte type = bRecord[pRefIndex];
		if (type == 0x04)
		{
			// For 0x04 the 16-bit value after the three-byte header is added to the position,
			// which then points at the value itself plus that value.
			pRefIndex += 3;
			int skip = BitConverter.ToUInt16(bRecord, pRefIndex);
			pRefIndex += skip;
			return;
		}

		if (type == 0x10)
		{
			// For 0x10 the most recent operand is wrapped: the same kind of text is inserted at
			// its recorded start and appended at the end. The recorded position stays unchanged.
			int position = (int)values[values.Count - 1];
			kiu.Insert(position, RecordTableEnumerator.b("", 4));
			kiu.Append(RecordTableEnumerator.b("", 4));
			pRefIndex += 3;
			return;
		}

		pRefIndex += 3;
	}

	/// <summary>
	/// Appends the column letters of a column index.
	/// </summary>
	/// <param name="colId">the zero-based column index.</param>
	/// <param name="builder">the StringBuilder to accumulate the column letter text.</param>
	private void AppendColumnLetters(byte colId, StringBuilder builder)
	{
		// Letters are split into base-26 digits with 65 as 'A': 27 gives hi 1 and lo 1, so "AB"; 5
		// gives "F". A byte index is at most 255, so there are never more than two letters.
		byte hi = (byte)(colId / 26);
		byte lo = (byte)(colId % 26);
		if (hi > 0)
		{
			char hiChar = (char)(hi + 65 - 1);
			char loChar = (char)(lo + 65);
			builder.Append(hiChar);
			builder.Append(loChar);
			return;
		}

		builder.Append((char)(lo + 65));
	}

	private string GetSheetReference(byte[] bRecord, int pRefIndex, out bool isInvalid)
	{
		isInvalid = false;
		int index = BitConverter.ToUInt16(bRecord, pRefIndex);
		// The index is mapped before the range check, but FormatReference gets the unmapped index.
		int sheet = kiv.rgr().kma(index);
		if (sheet < 0 || sheet >= kiv.Count)
		{
			// invalid, out of bound
			isInvalid = true;
			return RecordTableEnumerator.b("", 13);
		}

		return ReferenceCodec.FormatReference(index, kiv, 0, null);
	}

	private string FormatShiftedArea(byte[] bRecord, int pRefIndex, int rowOffset, int columnOffset)
	{
		// An area holds the first row at +0 and the last row at +4 as 32-bit values, and the
		// 14-bit columns at +8 and +10; the high bits of bytes +9 and +11 flag relative row (0x80)
		// and relative column (0x40).
		int firRowIndex = BitConverter.ToInt32(bRecord, pRefIndex);
		int firColIndex = ReferenceCodec.ReadUInt14(bRecord, pRefIndex + 8);
		int lastRowIndex = BitConverter.ToInt32(bRecord, pRefIndex + 4);
		int lastColIndex = ReferenceCodec.ReadUInt14(bRecord, pRefIndex + 10);
		StringBuilder sb = new StringBuilder();
		bool firRowAbs = (bRecord[pRefIndex + 9] & 0x80) == 0;
		bool firColAbs = (bRecord[pRefIndex + 9] & 0x40) == 0;
		bool lastRowAbs = (bRecord[pRefIndex + 11] & 0x80) == 0;
		bool lastColAbs = (bRecord[pRefIndex + 11] & 0x40) == 0;

		// Row 0 through 0xFFFFF is written as whole columns and column 0 through 0x3FFF as whole
		// rows; offsets are not applied in either case.
		if (firRowIndex == 0 && lastRowIndex == 0xFFFFF)
		{
			// whole columns
			if (firColAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 8));
			}
			sb.Append(FormatDetector.ColumnNumberToLetters(firColIndex));
			sb.Append(':');
			sb.Append('.');
			if (lastColAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 8));
			}
			sb.Append(FormatDetector.ColumnNumberToLetters(lastColIndex));
			return sb.ToString();
		}

		if (firColIndex == 0 && lastColIndex == 0x3FFF)
		{
			// whole rows
			if (firRowAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 8));
			}
			sb.Append(firRowIndex + 1);
			sb.Append(':');
			sb.Append('.');
			if (lastRowAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 8));
			}
			sb.Append(lastRowIndex + 1);
			return sb.ToString();
		}

		// Absolute parts are not shifted. A relative part that goes past the largest index wraps
		// around from zero: row 0xFFFFE plus offset 3 becomes 0xFFFFE + 3 - 0xFFFFF - 1 = 1.
		if (firColAbs)
		{
			sb.Append('$');
		}
		else if (firColIndex + columnOffset <= 0x3FFF)
		{
			firColIndex += columnOffset;
		}
		else
		{
			firColIndex = firColIndex + columnOffset - 0x3FFF - 1;
		}
		sb.Append(FormatDetector.ColumnNumberToLetters(firColIndex));

		if (firRowAbs)
		{
			sb.Append('$');
		}
		else if (firRowIndex + rowOffset <= 0xFFFFF)
		{
			firRowIndex += rowOffset;
		}
		else
		{
			firRowIndex = firRowIndex + rowOffset - 0xFFFFF - 1;
		}
		sb.Append(firRowIndex + 1);
		sb.Append(':');
		sb.Append('.');

		if (lastColAbs)
		{
			sb.Append('$');
		}
		else if (lastColIndex + columnOffset <= 0x3FFF)
		{
			lastColIndex += columnOffset;
		}
		else
		{
			lastColIndex = lastColIndex + columnOffset - 0x3FFF - 1;
		}
		sb.Append(FormatDetector.ColumnNumberToLetters(lastColIndex));

		if (lastRowAbs)
		{
			sb.Append('$');
		}
		else if (lastRowIndex + rowOffset <= 0xFFFFF)
		{
			lastRowIndex += rowOffset;
		}
		else
		{
			lastRowIndex = lastRowIndex + rowOffset - 0xFFFFF - 1;
		}
		sb.Append(lastRowIndex + 1);
		return sb.ToString();
	}

	private string FormatArea(byte[] bRecord, int pRefIndex, int rowOffset, int columnOffset)
	{
		int firRowIndex = BitConverter.ToInt32(bRecord, pRefIndex);
		int lastRowIndex = BitConverter.ToInt32(bRecord, pRefIndex + 4);
		int firColIndex = ReferenceCodec.ReadUInt14(bRecord, pRefIndex + 8);
		int lastColIndex = ReferenceCodec.ReadUInt14(bRecord, pRefIndex + 10);
		StringBuilder sb = new StringBuilder();
		bool firRowAbs = (bRecord[pRefIndex + 9] & 0x80) == 0;
		bool firColAbs = (bRecord[pRefIndex + 9] & 0x40) == 0;
		bool lastRowAbs = (bRecord[pRefIndex + 11] & 0x80) == 0;
		bool lastColAbs = (bRecord[pRefIndex + 11] & 0x40) == 0;

		// The same layout and whole-row or whole-column cases as FormatShiftedArea, but the
		// indices are written without offsets.
		if (firRowIndex == 0 && lastRowIndex == 0xFFFFF)
		{
			// whole columns
			if (firColAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 1));
			}
			sb.Append(FormatDetector.ColumnNumberToLetters(firColIndex));
			sb.Append(':');
			sb.Append('.');
			if (lastColAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 1));
			}
			sb.Append(FormatDetector.ColumnNumberToLetters(lastColIndex));
			return sb.ToString();
		}

		if (firColIndex == 0 && lastColIndex == 0x3FFF)
		{
			// whole rows
			if (firRowAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 1));
			}
			sb.Append(firRowIndex + 1);
			sb.Append(':');
			sb.Append('.');
			if (lastRowAbs)
			{
				sb.Append(RecordTableEnumerator.b("", 1));
			}
			sb.Append(lastRowIndex + 1);
			return sb.ToString();
		}

		if (firColAbs)
		{
			sb.Append('$');
		}
		sb.Append(FormatDetector.ColumnNumberToLetters(firColIndex));
		if (firRowAbs)
		{
			sb.Append('$');
		}
		sb.Append(firRowIndex + 1);
		sb.Append(':');
		sb.Append('.');
		if (lastColAbs)
		{
			sb.Append('$');
		}
		sb.Append(FormatDetector.ColumnNumberToLetters(lastColIndex));
		if (lastRowAbs)
		{
			sb.Append('$');
		}
		sb.Append(lastRowIndex + 1);
		return sb.ToString();
	}

	private string FormatShiftedCell(byte[] bRecord, int pRefIndex, int rowOffset, int columnOffset)
	{
		// Both the row and the column decoders receive the flag byte at +5 together with their
		// offset.
		int row = ReferenceCodec.DecodeRow20(bRecord, pRefIndex, rowOffset, bRecord[pRefIndex + 5]);
		int column = ReferenceCodec.amey(bRecord, pRefIndex + 4, columnOffset, bRecord[pRefIndex + 5]);
		byte nRecordFlag = bRecord[pRefIndex + 5];
		StringBuilder sb = new StringBuilder();
		if ((nRecordFlag & 0x40) == 0)
		{
			sb.Append('$');
		}
		sb.Append(FormatDetector.ColumnNumberToLetters(column));
		if ((nRecordFlag & 0x80) == 0)
		{
			sb.Append('$');
		}
		sb.Append(FormatDetector.ToOneBasedString(row));
		return sb.ToString();
	}

	private string FormatCell(byte[] bRecord, int pRefIndex)
	{
		// The cell layout is a 32-bit row, a 14-bit column at +4 and flag bits in byte +5.
		int nRecord = BitConverter.ToInt32(bRecord, pRefIndex);
		int column = ReferenceCodec.ReadUInt14(bRecord, pRefIndex + 4);
		bool rowAbs = true;
		bool colAbs = true;
		byte nRecordFlag = bRecord[pRefIndex + 5];
		if ((nRecordFlag & 0x40) != 0)
		{
			colAbs = false;
		}
		if ((nRecordFlag & 0x80) != 0)
		{
			rowAbs = false;
		}

		string address = FormatDetector.FormatCellAddress(nRecord, column);
		if (!rowAbs && !colAbs)
		{
			return address;
		}

		// The column '$' goes at the front, and the row '$' goes before the first digit found
		// after it: "C7" with both parts absolute becomes "$C7", then "$C$7".
		StringBuilder sb = new StringBuilder(address);
		if (colAbs)
		{
			sb.Insert(0, '$');
		}
		if (!rowAbs)
		{
			return sb.ToString();
		}

		for (int i = 1; i < sb.Length; i++)
		{
			if (char.IsDigit(sb[i]))
			{
				sb.Insert(i, '$');
				return sb.ToString();
			}
		}

		return null;
	}

	/// <summary>
	/// Joins the last operands of the formula text into one list.
	/// </summary>
	/// <param name="bRecord">the formula data.</param>
	/// <param name="pRefIndex">the position of the operand count.</param>
	/// <param name="blockSizes">the text positions of the operands written so far.</param>
	private void JoinOperands(byte[] bRecord, int pRefIndex, ArrayList blockSizes)
	{
		// The count byte is one more than the number of operands to join. With recorded positions
		// [0,1,2] over "xyz" and a count of 4, commas go in at 2 and then at 1, giving "x,y,z",
		// and '{' goes in at 0.
		int bytes = bRecord[pRefIndex] - 1;
		// Insertions run from the last recorded position backwards, so each earlier position still
		// points at the right character.
		for (int i = 1; i < bytes; i++)
		{
			int splice = (int)blockSizes[blockSizes.Count - i];
			kiu.Insert(splice, ',');
		}

		int offset = blockSizes.Count - bytes;
		int block;
		// When no operands are joined, the brace goes at the current end of the text and that end
		// is recorded as a new position.
		if (offset >= blockSizes.Count)
		{
			block = kiu.Length;
			blockSizes.Add(block);
		}
		else
		{
			block = (int)blockSizes[offset];
		}

		kiu.Insert(block, '{');
		if (bRecord[pRefIndex] - 1 > 0)
		{
			// The last count-minus-one recorded positions are dropped after the join.
			blockSizes.RemoveRange(blockSizes.Count - bRecord[pRefIndex] + 1, bRecord[pRefIndex] - 1);
		}

		kiu.Append(RecordTableEnumerator.b("", 5));
	}
}
