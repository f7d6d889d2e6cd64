/*
 * Turns parts of a binary formula token stream into formula text. ReadOperand and the reference
 * readers return strings built from fixed-offset row, column and flag fields. WriteArrayConstant,
 * ApplyParentheses, CollapseArguments and InsertSeparators write into the shared buffer, and
 * WriteArrayConstant also advances the shared position. The starts list holds the buffer index
 * where each pending operand's text begins. WriteArrayConstant and InsertSeparators push entries
 * onto it, and the argument handlers insert text at those indices, then drop the entries they
 * consumed.
 */
using System;
using System.Text;
using System.Collections;
internal partial class FormulaPrinter {
	private string ReadOperand(byte[] data, ref int offset, int rowBase, int columnBase) {
		// The kind byte sits one past offset, and each branch advances offset by its own record
		// size so the caller's loop lands on the next token.
		byte kind = data[offset + 1];
		if (kind == 25) {
			string text = FormulaCodec.DescribeRecord(tokens, formula, data, offset, rowBase, columnBase);
			offset += 14;
			return text;
		}
		// Kind 29 carries a four-byte index at offset+2, so offset moves 6. The text depends on
		// the runtime type of tokens.rfn(), and any other type yields an empty string.
		if (kind == 29) {
			int index = System.BitConverter.ToInt32(data, offset + 2);
			offset += 6;
			if (tokens.rfn() == null) {
				return System.String.Empty;
			}
			if (tokens.rfn() is FormulaCell4) {
				FormulaCell4 cell = (FormulaCell4)tokens.rfn();
				return cell.FormatReference(index, baseRow);
			}
			if (tokens.rfn() is PivotCache2) {
				PivotCache2 cache = (PivotCache2)tokens.rfn();
				return cache.GetSheetName(index);
			}
			return System.String.Empty;
		}
		// Unrecognised kinds consume one byte and add no text.
		offset++;
		return System.String.Empty;
	}
	private void WriteArrayConstant(byte[] data, System.Collections.ArrayList starts) {
		// Recording the brace's index lets a later function or parenthesis handler treat the whole
		// array literal as one operand.
		starts.Add(buffer.Length);
		buffer.Append('{');
		// The header is a four-byte column count and then a four-byte row count. Elements follow
		// row by row, each starting with a type byte: 0 takes 9 bytes, 1 takes 3 plus two per
		// character, 2 takes 2 and 4 takes 5. Two rows of two numbers 1, 2, 3, 4 print as
		// {1,2;3,4}.
		int columns = System.BitConverter.ToInt32(data, position);
		position += 4;
		int rows = System.BitConverter.ToInt32(data, position);
		position += 4;
		for (int row = 0; row < rows; row++) {
			for (int column = 0; column < columns; column++) {
				bool last = column == columns - 1;
				byte type = data[position];
				switch (type) {
				case 0:
					position++;
					buffer.Append(System.BitConverter.ToDouble(data, position));
					position += 8;
					if (!last) {
						buffer.Append(',');
					}
					break;
				case 1:
					position++;
					// The character count is in UTF-16 units, so the string spans length*2 bytes
					// after the two-byte count.
					int length = System.BitConverter.ToUInt16(data, position);
					buffer.Append(System.String.Empty);
					if (length == 0) {
						position += 2;
					} else {
						string text = System.Text.Encoding.Unicode.GetString(data, position + 2, length * 2);
						position += 2 + length * 2;
						if (text != null && text != "") {
							text = text.Replace(System.Environment.NewLine, System.Environment.NewLine);
						}
						buffer.Append(text);
					}
					buffer.Append(System.String.Empty);
					if (!last) {
						buffer.Append(',');
					}
					break;
				case 2:
					System.Text.StringBuilder target = buffer;
					string flag = data[position + 1] == 1 ? System.String.Empty : System.String.Empty;
					target.Append(flag);
					if (!last) {
						buffer.Append(',');
					}
					position += 2;
					break;
				case 4:
					buffer.Append(CodeConverter.ByteToText(data[position + 1]));
					if (!last) {
						buffer.Append(',');
					}
					position += 5;
					break;
				}
			}
			// Rows are separated by ';', but none is added after the last row.
			if (row != rows - 1) {
				buffer.Append(';');
			}
		}
		buffer.Append('}');
	}
	private int ApplyParentheses(byte[] data, int offset, System.Collections.ArrayList starts) {
		byte kind = data[offset];
		// For kind 4, a two-byte length is read at offset+3 and added from there. With offset 10
		// and a length of 7, the method returns 20.
		if (kind == 4) {
			offset += 3;
			int skip = System.BitConverter.ToUInt16(data, offset);
			offset += skip;
			return offset;
		}
		// Kind 16 brackets the most recent operand, which starts at the last starts entry, with
		// line breaks.
		if (kind == 16) {
			int start = (int)starts[starts.Count - 1];
			buffer.Insert(start, System.Environment.NewLine);
			buffer.Append(System.Environment.NewLine);
		}
		offset += 3;
		return offset;
	}
	private string ReadAreaReference(byte[] data, int offset) {
		// Area layout: first and last row as Int32 at 0 and 4, and first and last column as 14-bit
		// values at 8 and 10. Bit 64 of the high byte of each column field marks a relative
		// column, and bit 128 marks a relative row.
		int firstRow = System.BitConverter.ToInt32(data, offset);
		int lastRow = System.BitConverter.ToInt32(data, offset + 4);
		int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 8);
		int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 10);
		byte flags;
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		// Rows 0 through 1048575 mean whole columns, so only column letters are printed, such as
		// $A:$C.
		if (firstRow == 0 && lastRow == 1048575) {
			flags = data[offset + 9];
			if ((flags & 64) == 0) {
				text.Append("$");
			}
			text.Append(FormatDetector.ColumnNumberToLetters(firstColumn));
			text.Append(":");
			flags = data[offset + 11];
			if ((flags & 64) == 0) {
				text.Append("$");
			}
			text.Append(FormatDetector.ColumnNumberToLetters(lastColumn));
			return text.ToString();
		}
		// Columns 0 through 16383 mean whole rows. Rows 4 to 9 with both flags clear print as
		// $5:$10, because rows are zero-based.
		if (firstColumn == 0 && lastColumn == 16383) {
			flags = data[offset + 9];
			if ((flags & 128) == 0) {
				text.Append("$");
			}
			text.Append(firstRow + 1);
			text.Append(":");
			flags = data[offset + 11];
			if ((flags & 128) == 0) {
				text.Append("$");
			}
			text.Append(lastRow + 1);
			return text.ToString();
		}
		flags = data[offset + 9];
		if ((flags & 64) == 0) {
			text.Append("$");
		}
		text.Append(FormatDetector.ColumnNumberToLetters(firstColumn));
		if ((flags & 128) == 0) {
			text.Append("$");
		}
		text.Append(firstRow + 1);
		text.Append(":");
		flags = data[offset + 11];
		if ((flags & 64) == 0) {
			text.Append("$");
		}
		text.Append(FormatDetector.ColumnNumberToLetters(lastColumn));
		if ((flags & 128) == 0) {
			text.Append("$");
		}
		text.Append(lastRow + 1);
		return text.ToString();
	}
	private string ReadRelativeArea(byte[] data, int offset, int rowBase, int columnBase) {
		byte firstFlags = data[offset + 9];
		byte lastFlags = data[offset + 11];
		// Same layout and printing as ReadAreaReference, but each coordinate is resolved against
		// rowBase or columnBase according to its own flags byte.
		int firstRow = ReferenceCodec.DecodeRow20(data, offset, rowBase, firstFlags);
		int lastRow = ReferenceCodec.DecodeRow20(data, offset + 4, rowBase, lastFlags);
		int firstColumn = ReferenceCodec.DecodeColumn14(data, offset + 8, columnBase, firstFlags);
		int lastColumn = ReferenceCodec.DecodeColumn14(data, offset + 10, columnBase, lastFlags);
		byte flags;
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		if (firstRow == 0 && lastRow == 1048575) {
			flags = data[offset + 9];
			if ((flags & 64) == 0) {
				text.Append("$");
			}
			text.Append(FormatDetector.ColumnNumberToLetters(firstColumn));
			text.Append(":");
			flags = data[offset + 11];
			if ((flags & 64) == 0) {
				text.Append("$");
			}
			text.Append(FormatDetector.ColumnNumberToLetters(lastColumn));
			return text.ToString();
		}
		if (firstColumn == 0 && lastColumn == 16383) {
			flags = data[offset + 9];
			if ((flags & 128) == 0) {
				text.Append("$");
			}
			text.Append(firstRow + 1);
			text.Append(":");
			flags = data[offset + 11];
			if ((flags & 128) == 0) {
				text.Append("$");
			}
			text.Append(lastRow + 1);
			return text.ToString();
		}
		flags = data[offset + 9];
		if ((flags & 64) == 0) {
			text.Append("$");
		}
		text.Append(FormatDetector.ColumnNumberToLetters(firstColumn));
		if ((flags & 128) == 0) {
			text.Append("$");
		}
		text.Append(firstRow + 1);
		text.Append(":");
		flags = data[offset + 11];
		if ((flags & 64) == 0) {
			text.Append("$");
		}
		text.Append(FormatDetector.ColumnNumberToLetters(lastColumn));
		if ((flags & 128) == 0) {
			text.Append("$");
		}
		text.Append(lastRow + 1);
		return text.ToString();
	}
	private string ReadColumnReference(byte[] data, int offset, int rowBase, int columnBase) {
		// A single cell uses a four-byte row and a two-byte column, and the flags are the column's
		// high byte at offset+5.
		byte flags = data[offset + 5];
		int row = ReferenceCodec.DecodeRow20(data, offset, rowBase, flags);
		int column = ReferenceCodec.DecodeColumn14(data, offset + 4, columnBase, flags);
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		if ((flags & 64) == 0) {
			text.Append('$');
		}
		text.Append(FormatDetector.ColumnNumberToLetters(column));
		if ((flags & 128) == 0) {
			text.Append('$');
		}
		text.Append(row + 1);
		return text.ToString();
	}
	private string ReadRangeExpression(byte[] data, int offset) {
		// Reads the same cell layout without a base, so stored values print directly and only the
		// flags decide the '$' marks.
		int row = System.BitConverter.ToInt32(data, offset);
		int column = ReferenceCodec.ReadUInt14(data, offset + 4);
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		byte flags = data[offset + 5];
		if ((flags & 64) != 0) {
			columnAbsolute = false;
		}
		if ((flags & 128) != 0) {
			rowAbsolute = false;
		}
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		if (columnAbsolute) {
			text.Append("$");
		}
		text.Append(FormatDetector.ColumnNumberToLetters(column));
		if (rowAbsolute) {
			text.Append("$");
		}
		text.Append(row + 1);
		return text.ToString();
	}
	private void CollapseArguments(byte[] data, int offset, System.Collections.ArrayList starts) {
		// The byte holds the argument count plus one, so count is the number of operands to join.
		int count = data[offset] - 1;
		int start = 0;
		// Commas go in from the newest operand backwards. Inserting at the highest index first
		// keeps the lower stored indices valid.
		for (int index = 1; index < count; index++) {
			start = (int)starts[starts.Count - index];
			buffer.Insert(start, ',');
		}
		int first = starts.Count - count;
		if (first >= starts.Count) {
			start = buffer.Length;
		} else {
			start = (int)starts[first];
		}
		buffer.Insert(start, System.String.Empty);
		// Removes count entries from the top of starts once the operands have been merged.
		if (data[offset] - 1 > 0) {
			starts.RemoveRange(starts.Count - data[offset] + 1, data[offset] - 1);
		}
		buffer.Append(System.String.Empty);
	}
	private void InsertSeparators(string name, int count, System.Collections.ArrayList starts) {
		int start = 0;
		// With count 3 and starts ending 5, 9, 14, commas go at 14 and then 9, and the name goes
		// at 5.
		for (int index = 1; index < count; index++) {
			start = (int)starts[starts.Count - index];
			buffer.Insert(start, ',');
		}
		int first = starts.Count - count;
		// With count 0 there is no operand, so the name is appended at the end and its index is
		// pushed, which lets the call act as an operand.
		if (first >= starts.Count) {
			start = buffer.Length;
			starts.Add(start);
		} else {
			start = (int)starts[first];
		}
		buffer.Insert(start, name + System.String.Empty);
		// Only count-1 entries are removed, so the first operand's index remains as the start of
		// the whole call.
		if (count - 1 > 0) {
			starts.RemoveRange(starts.Count - count + 1, count - 1);
		}
	}
}
