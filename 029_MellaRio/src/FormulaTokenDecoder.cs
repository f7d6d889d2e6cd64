/*
 * Turns a cell's binary formula token stream back into formula text that starts with '='.
 * Format(Cell) picks the token bytes, either the cell's own or those of the host cell its data
 * points to, and the six-argument Format walks them token by token into the shared formulaText
 * builder. Each operand records its start offset on a position stack, and operator tokens insert
 * their symbol at the most recent start, which rebuilds infix text from operand-first order. Any
 * unknown token, or an external link that is not a URL link, makes the whole result null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTokenDecoder
{
	/// <summary>
	/// Rebuilt on every six-argument Format call; AppendCellReference writes into whichever builder
	/// is current, so one decoder must not run two decodes at once.
	/// </summary>
	private StringBuilder formulaText;
	private WorkbookContext formulaContext;
	/// <summary>
	/// Token-area bounds kept in fields, visible to the other members of this partial class, and
	/// reset at the start of each decode.
	/// </summary>
	private Int32 arrayLength;
	private Int32 arrayEnd;

	internal FormulaTokenDecoder(WorkbookContext context)
	{
		formulaText = new StringBuilder();
		formulaContext = context;
	}

	/// <summary>
	/// Reads a 1-based 16-bit index at index and appends the text of that named-range item, so a
	/// stored 1 selects item 0.
	/// </summary>
	private void AppendCellReference(byte[] formula, Int32 index)
	{
		Int32 sheetIndex = BitConverter.ToUInt16(formula, index) - 1;
		formulaText.Append(formulaContext.GetNamedRanges().GetItem(sheetIndex).Text());
	}

	/// <summary>
	/// The byte at offset 4 decides the source: unless it is 1, the cell's own data is decoded with
	/// its length prefix.
	/// </summary>
	internal String Format(Cell cell)
	{
		Int32 offset = 4;
		byte[] data = cell.RawData();
		if (data[offset] != 1)
			return Format(-1, data, cell.Row(), cell.Column(), false);

		// Otherwise a 32-bit row at offset 5 and a 14-bit column at offset 9 name the host cell
		// whose tokens are shared.
		Int32 hostRow = BitConverter.ToInt32(data, offset + 1);
		Int32 hostColumn = ReferenceCodec.ReadUInt14(data, offset + 5);
		Cell host = cell.Context().GetCell(hostRow, hostColumn, false);
		// No host handle means there is nothing to decode, so null is returned.
		if (host.Handle() == null)
			return null;
		// The host's tokens are rendered relative to this cell's row and column, and references
		// shift only when the host is not hidden.
		return Format(-1, -1, host.Handle().Data, cell.Row(), cell.Column(), !host.Handle().IsHidden);
	}

	internal String Format(Int32 start, byte[] formula, Int32 row, Int32 column, bool shiftReferences)
	{
		return Format(start, -1, formula, row, column, shiftReferences);
	}

	internal String Format(Int32 start, Int32 length, byte[] formula, Int32 row, Int32 column, bool shiftReferences)
	{
		const Int32 stringKey = 19;
		Int32 reader = start;
		Int32 end = formula.Length;
		// An explicit length bounds decoding: start 10 and length 20 give end 30 and arrayEnd 34.
		if (length != -1)
		{
			arrayLength = length;
			arrayEnd = reader + length + 4;
			end = reader + length;
		}
		else if (reader != -1)
		{
			// With a start but no length, decoding runs to the end of the array and arrayEnd stays
			// 0 until a token at case 32 sets it.
			arrayLength = 0;
			arrayEnd = 0;
		}
		else
		{
			// With neither given, the first four bytes hold the token length: a length of 12
			// decodes bytes 4 to 15 and puts arrayEnd at 20.
			reader = 4;
			arrayLength = BitConverter.ToInt32(formula, 0);
			end = reader + arrayLength;
			arrayEnd = reader + arrayLength + 4;
		}

		formulaText = new StringBuilder(256);
		String text = null;
		// Stack of builder offsets where each pending operand begins; operators pop it and insert
		// before the top operand.
		ArrayList positions = new ArrayList();

		Int32 position;
		Int32 charCount;
		double number;
		UInt16 value;
		Int32 nameIndex;
		Int32 linkIndex;
		Hyperlink3 link;
		Int32 entryIndex;
		CellRecord3 entry;
		CellRecord sheetRef;
		String bookName;
		String fileName;
		String sheetName;

		while (reader < end)
		{
			switch (formula[reader])
			{
			// A binary operator goes before its second operand: after A1 at 0 and B1 at 2, code 5
			// inserts '*' at 2 to give A1*B1, leaving 0 on the stack so the product counts as one
			// operand.
			case 3:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '+');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 4:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '-');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 5:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '*');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 6:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '/');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 7:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '^');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 8:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '&');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 9:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '<');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			// These codes behave like the single-character operators above, but their symbol comes
			// from RecordTableEnumerator.
			case 10:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 11:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '=');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 12:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 13:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, '>');
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 14:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 15:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 16:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			case 17:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				positions.RemoveAt(positions.Count - 1);
				reader++;
				break;
			// Inserts before the top operand without popping it, so the operand and its prefix
			// stay one operand.
			case 18:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				reader++;
				break;
			case 19:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				reader++;
				break;
			case 20:
				formulaText.Append(RecordTableEnumerator.b("", stringKey));
				reader++;
				break;
			// Wraps the top operand by inserting text before it and appending text after it; the
			// stack is left unchanged.
			case 21:
				position = (Int32)positions[positions.Count - 1];
				formulaText.Insert(position, RecordTableEnumerator.b("", stringKey));
				formulaText.Append(RecordTableEnumerator.b("", stringKey));
				reader++;
				break;
			// Records a start offset without writing text, so a later operator inserts at this
			// point.
			case 22:
				positions.Add(formulaText.Length);
				reader++;
				break;
			// A 16-bit character count follows, then that many UTF-16 characters; a count of 0
			// skips decoding and emits only the surrounding text.
			case 23:
				reader++;
				charCount = BitConverter.ToUInt16(formula, reader);
				if (charCount != 0)
				{
					text = Encoding.Unicode.GetString(formula, reader + 2, 2 * charCount);
					text = text.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
				}
				// Skips the count and the characters: a count of 3 advances 8 bytes past the code
				// byte.
				reader += 2 * charCount + 2;
				positions.Add(formulaText.Length);
				formulaText.Append(RecordTableEnumerator.b("", stringKey));
				if (charCount != 0)
					formulaText.Append(text);
				formulaText.Append(RecordTableEnumerator.b("", stringKey));
				break;
			// ApplyTokenSpan moves reader itself through the ref argument.
			case 25:
				reader++;
				ApplyTokenSpan(formula, ref reader, positions);
				break;
			// One payload byte is converted to text by CodeConverter.
			case 28:
				positions.Add(formulaText.Length);
				reader++;
				formulaText.Append(CodeConverter.ByteToText(formula[reader]));
				reader++;
				break;
			// One payload byte picks one of two texts, depending on whether it is zero.
			case 29:
				reader++;
				positions.Add(formulaText.Length);
				if (formula[reader] != 0)
					formulaText.Append(RecordTableEnumerator.b("", stringKey));
				else
					formulaText.Append(RecordTableEnumerator.b("", stringKey));
				reader++;
				break;
			case 30:
				value = BitConverter.ToUInt16(formula, reader + 1);
				positions.Add(formulaText.Length);
				formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
				reader += 3;
				break;
			// An 8-byte double; values of at least 1e21 or within 1e-21 of zero use default
			// formatting, and others use the format string.
			case 31:
				number = BitConverter.ToDouble(formula, reader + 1);
				positions.Add(formulaText.Length);
				if (number >= 1e21 || Math.Abs(number) <= 1e-21)
					formulaText.Append(number.ToString(CultureInfo.InvariantCulture));
				else
					formulaText.Append(number.ToString(RecordTableEnumerator.b("", stringKey), CultureInfo.InvariantCulture));
				reader += 9;
				break;
			// Each group of three codes shares one handler. DecodeArrayConstant gets no offset, so
			// arrayEnd is set first when still 0, and the token takes 15 bytes.
			case 32:
			case 64:
			case 96:
				if (arrayEnd == 0)
					arrayEnd = reader + 4;
				DecodeArrayConstant(formula, positions);
				reader += 15;
				break;
			// The helper reads the payload after the code byte; the token is 3 bytes in all.
			case 33:
			case 65:
			case 97:
				reader++;
				DecodeFormulaTokens(formula, reader, positions);
				reader += 2;
				break;
			case 34:
			case 66:
			case 98:
				reader++;
				RenderTokens(formula, reader, positions);
				reader += 3;
				break;
			case 35:
			case 67:
			case 99:
				positions.Add(formulaText.Length);
				reader++;
				AppendCellReference(formula, reader);
				reader += 4;
				break;
			// These references decode against the formula's row and column; the tokens are 7 and
			// 13 bytes long.
			case 36:
			case 68:
			case 100:
				positions.Add(formulaText.Length);
				reader++;
				formulaText.Append(DecodeRowColumnPart(formula, reader, row, column));
				reader += 6;
				break;
			case 37:
			case 69:
			case 101:
				positions.Add(formulaText.Length);
				reader++;
				formulaText.Append(DecodeCellRangeReference(formula, reader, row, column, shiftReferences));
				reader += 12;
				break;
			// These codes are consumed with no text and no stack entry, using fixed lengths of 7,
			// 3 and 13 bytes.
			case 38:
			case 70:
			case 102:
				reader += 7;
				break;
			case 41:
			case 73:
			case 105:
				reader += 3;
				break;
			case 42:
			case 74:
			case 106:
				positions.Add(formulaText.Length);
				formulaText.Append(RecordTableEnumerator.b("", stringKey));
				reader += 7;
				break;
			case 43:
			case 75:
			case 107:
				reader += 13;
				break;
			// The helper gets the start of the 4-byte part and the start of the 2 bytes after it.
			case 44:
			case 76:
			case 108:
				positions.Add(formulaText.Length);
				reader++;
				formulaText.Append(DecodeRelativeReference(formula, reader, reader + 4, row, column));
				reader += 6;
				break;
			case 45:
			case 77:
			case 109:
				positions.Add(formulaText.Length);
				reader++;
				formulaText.Append(DecodeAreaReference(formula, reader, row, column));
				reader += 12;
				break;
			// Writes a name reference: a 16-bit value mapped to a link index, then a 1-based
			// 16-bit entry index; the token is 7 bytes.
			case 57:
			case 89:
			case 121:
				positions.Add(formulaText.Length);
				reader++;
				nameIndex = BitConverter.ToUInt16(formula, reader);
				linkIndex = formulaContext.GetSheetReferences().GetBookIndex(nameIndex);
				link = null;
				// Out-of-range link indexes and file links fall back to the named-range path.
				if (formulaContext.GetExternalLinks() != null && linkIndex < formulaContext.GetExternalLinks().Count)
				{
					link = formulaContext.GetExternalLinks().GetItem(linkIndex);
					if (link.IsFileLink())
						link = null;
				}
				reader += 2;
				entryIndex = BitConverter.ToUInt16(formula, reader);
				if (link != null)
				{
					// Any other kind of external link cannot be written, so the whole formula
					// yields null.
					if (!link.IsUrlLink())
						return null;
					entry = (CellRecord3)link.Entries()[entryIndex - 1];
					formulaText.Append(entry.Text().ToUpper());
				}
				else
				{
					sheetRef = formulaContext.GetNamedRanges().GetItem(entryIndex - 1);
					// A nonzero Index names a 1-based sheet whose name prefixes the range text,
					// wrapped when it contains any of three strings, looks numeric or reads as a
					// reference.
					if (sheetRef.Index() != 0)
					{
						bookName = formulaContext.GetSheet(sheetRef.Index() - 1).SheetName();
						if (bookName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
							|| bookName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
							|| bookName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
							|| SpreadsheetUtilities.IsNumericLiteral(bookName)
							|| FormulaTokenEncoder.IsValidReference(bookName))
						{
							bookName = RecordTableEnumerator.b("", stringKey) + bookName + RecordTableEnumerator.b("", stringKey);
						}
						formulaText.Append(bookName + RecordTableEnumerator.b("", stringKey) + sheetRef.Text());
					}
					else
					{
						// With no sheet index, the owner's file name, if it has a full path,
						// prefixes the text and is quoted when IsValidSheetNameText returns true.
						if (formulaContext.GetOwner().GetFullPath() != null)
						{
							fileName = PathUtil.GetFileName(formulaContext.GetOwner().GetFullPath());
							if (SpreadsheetUtilities.IsValidSheetNameText(fileName))
							{
								formulaText.Append('\'');
								formulaText.Append(fileName);
								formulaText.Append('\'');
							}
							else
							{
								formulaText.Append(fileName);
							}
							formulaText.Append('!');
						}
						formulaText.Append(sheetRef.Text());
					}
				}
				reader += 4;
				break;
			// A sheet name starting with '#' skips the reference bytes, and both branches consume
			// 9 bytes so later tokens stay aligned.
			case 58:
			case 90:
			case 122:
				positions.Add(formulaText.Length);
				reader++;
				sheetName = ReadSheetName(formula, reader);
				formulaText.Append(sheetName);
				formulaText.Append('!');
				if (sheetName[0] == '#')
				{
					reader += 8;
				}
				else
				{
					reader += 2;
					formulaText.Append(DecodeRowColumnPart(formula, reader, row, column));
					reader += 6;
				}
				break;
			// Same as above with a cell range; both branches consume 15 bytes.
			case 59:
			case 91:
			case 123:
				positions.Add(formulaText.Length);
				reader++;
				sheetName = ReadSheetName(formula, reader);
				formulaText.Append(sheetName);
				formulaText.Append('!');
				if (sheetName[0] == '#')
				{
					reader += 14;
				}
				else
				{
					reader += 2;
					formulaText.Append(DecodeCellRangeReference(formula, reader, row, column, shiftReferences));
					reader += 12;
				}
				break;
			// Only the sheet part is written, followed by '!' for '#' names or another text
			// otherwise; these tokens are 9 and 15 bytes.
			case 60:
			case 92:
			case 124:
				positions.Add(formulaText.Length);
				reader++;
				sheetName = ReadSheetName(formula, reader);
				formulaText.Append(sheetName);
				if (sheetName[0] == '#')
					formulaText.Append('!');
				else
					formulaText.Append(RecordTableEnumerator.b("", stringKey));
				reader += 8;
				break;
			case 61:
			case 93:
			case 125:
				positions.Add(formulaText.Length);
				reader++;
				sheetName = ReadSheetName(formula, reader);
				formulaText.Append(sheetName);
				if (sheetName[0] == '#')
					formulaText.Append('!');
				else
					formulaText.Append(RecordTableEnumerator.b("", stringKey));
				reader += 14;
				break;
			// An unrecognised code stops decoding, so callers get null and never partial text.
			default:
				return null;
			}
		}

		// Added last so operator insertions never see the leading '=' as offset 0.
		formulaText.Insert(0, '=');
		return formulaText.ToString();
	}
}
