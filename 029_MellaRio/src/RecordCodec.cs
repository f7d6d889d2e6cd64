/*
 * Converts a compact binary token stream into a wider layout: each token is recognised by its
 * first byte and then copied, copied with gaps inserted, widened from 8-bit to 16-bit characters,
 * or dropped. WriteSizedBlock is the entry point. It splits sized input into a token area and a
 * trailing extra area and hands both to ConvertTokens. ConvertTokens walks the tokens, recurses
 * into length-prefixed nested blocks and patches their lengths afterwards, and sends array tokens
 * to WriteArray, so it returns both the token position and the extra-area cursor. PadHeader is
 * separate and inserts two zero bytes after a record's first two bytes.
 */
using System;
using System.Text;

internal class RecordCodec
{
	/// <summary>
	/// Example: 6 data bytes become 8, with bytes 2 and 3 zero. Null data or data shorter than 2
	/// bytes is left alone. Data of exactly 2 bytes is replaced by 4 zero bytes, so its original
	/// two bytes are not kept.
	/// </summary>
	internal static void PadHeader(CellRecord3 record)
	{
		byte[] header = record.Data();
		if (header != null && header.Length >= 2)
		{
			if (header.Length == 2)
			{
				record.SetData(new byte[4]);
			}
			else
			{
				byte[] padded = new byte[header.Length + 2];
				Array.Copy(header, 0, padded, 0, 2);
				Array.Copy(header, 2, padded, 4, header.Length - 2);
				record.SetData(padded);
			}
		}
	}

	/// <summary>
	/// With offset -1 the input is sized: a 2-byte token length, then the tokens, then any extra
	/// bytes. The result is then a 4-byte token length, the converted tokens, a 4-byte extra length
	/// and the converted extra data. Otherwise the tokens run from offset to the end of data, and
	/// only the converted token bytes are returned.
	/// </summary>
	public static byte[] WriteSizedBlock(byte[] data, int offset, int rowOffset, int columnOffset, bool relative)
	{
		int length = data.Length;
		int end = length;
		int extraOffset = end;
		bool sized = false;
		ByteWriter writer = null;
		ByteWriter extraWriter = null;
		if (offset == -1)
		{
			offset = 2;
			length = BitConverter.ToUInt16(data, 0);
			// Example: 10 bytes whose first two give 5 make the tokens bytes 2 to 6, so
			// extraOffset is 7 and extraWriter gets capacity 3.
			extraOffset = (end = length + offset);
			writer = new ByteWriter(length * 2);
			// extraWriter stays null when no bytes follow the tokens, so array tokens (codes 32,
			// 64, 96) need trailing data to write to.
			if (extraOffset != data.Length)
			{
				extraWriter = new ByteWriter(data.Length - extraOffset);
			}
			sized = true;
		}
		else
		{
			writer = new ByteWriter(length * 2);
		}
		ConvertTokens(data, offset, extraOffset, end, writer, extraWriter, rowOffset, columnOffset, relative);
		if (!sized)
		{
			byte[] result = new byte[writer.Length()];
			writer.CopyTo(result, 0);
			return result;
		}
		// Without extraWriter, the last four bytes stay zero because the new array is zero-filled.
		byte[] block = new byte[4 + writer.Length() + 4 + ((extraWriter != null) ? extraWriter.Length() : 0)];
		Array.Copy(BitConverter.GetBytes(writer.Length()), 0, block, 0, 4);
		writer.CopyTo(block, 4);
		int extraStart = 4 + writer.Length();
		if (extraWriter != null)
		{
			Array.Copy(BitConverter.GetBytes(extraWriter.Length()), 0, block, extraStart, 4);
			extraWriter.CopyTo(block, extraStart + 4);
		}
		return block;
	}

	/// <summary>
	/// Walks tokens from offset up to end and returns the offset reached and the extra cursor. A
	/// token that crosses end is still read whole, so the returned offset can pass end.
	/// </summary>
	private static int[] ConvertTokens(byte[] data, int offset, int extraOffset, int end, ByteWriter writer, ByteWriter extraWriter, int rowOffset, int columnOffset, bool relative)
	{
		while (offset < end)
		{
			byte token = data[offset];
			// Tokens 64 to 127 fold onto 32 to 63: 68 (0x44) becomes 36 and 90 (0x5A) becomes 58.
			// Other values are used unchanged, and the original byte is what gets written.
			int baseToken = (token >= 64 && token < 128) ? ((token & 0x1F) | 0x20) : token;
			switch (baseToken)
			{
			case 1:
			case 2:
			case 36:
			case 42:
				// Five input bytes become seven: the token and two bytes, a 2-byte gap, then the
				// last two bytes.
				writer.WriteBytes(data, offset, 3);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 3, 2);
				offset += 5;
				break;
			case 23:
			{
				// The second byte is the character count and the third a flag; a nonzero flag
				// means two bytes per character, and the flag is always written as 0.
				byte length = data[offset + 1];
				if (length == 0)
				{
					writer.WriteBytes(data, offset, 2);
					writer.WriteByte(0);
					offset += 3;
				}
				else if (data[offset + 2] != 0)
				{
					writer.WriteBytes(data, offset, 2);
					writer.WriteByte(0);
					writer.WriteBytes(data, offset + 3, length * 2);
					offset += length * 2 + 3;
				}
				else
				{
					// 8-bit characters are widened: count 2 with bytes A and B gives token, 2, 0,
					// A, 0, B, 0, because only even slots of the zeroed array are set.
					writer.WriteBytes(data, offset, 3);
					byte[] chars = new byte[length * 2];
					for (int i = 0; i < length; i++)
					{
						chars[i * 2] = data[offset + 3 + i];
					}
					writer.WriteBytes(chars, 0, chars.Length);
					offset += (ushort)(length + 3);
				}
				break;
			}
			case 24:
				// 25 copies 14 bytes and 29 copies 6; any other second byte copies only the token
				// and is read as the next token.
				if (data[offset + 1] == 25)
				{
					writer.WriteBytes(data, offset, 14);
					offset += 14;
				}
				else if (data[offset + 1] == 29)
				{
					writer.WriteBytes(data, offset, 6);
					offset += 6;
				}
				else
				{
					writer.WriteByte(data[offset]);
					offset++;
				}
				break;
			case 25:
			{
				byte kind = data[offset + 1];
				int size;
				// Only kinds 1 and 16 reach the output. Kind 4 skips 4 bytes plus the count at
				// offset+4, and other kinds skip 4.
				if (kind == 1 || kind == 16)
				{
					size = 4;
					writer.WriteBytes(data, offset, size);
				}
				else if (kind == 4)
				{
					size = BitConverter.ToUInt16(data, offset + 4) + 4;
				}
				else
				{
					size = 4;
				}
				offset += size;
				break;
			}
			case 28:
			case 29:
				writer.WriteBytes(data, offset, 2);
				offset += 2;
				break;
			case 30:
			case 33:
				writer.WriteBytes(data, offset, 3);
				offset += 3;
				break;
			case 31:
				writer.WriteBytes(data, offset, 9);
				offset += 9;
				break;
			case 32:
				// Writes the token and a 14-byte gap, while the element values go from data at
				// extraOffset into extraWriter; the token itself spans 8 input bytes.
				writer.WriteByte(data[offset]);
				writer.Advance(14);
				extraOffset = WriteArray(data, extraOffset, extraWriter);
				offset += 8;
				break;
			case 34:
				writer.WriteBytes(data, offset, 4);
				offset += 4;
				break;
			case 35:
				writer.WriteBytes(data, offset, 5);
				offset += 5;
				break;
			case 37:
				writer.WriteBytes(data, offset, 3);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 3, 2);
				// If bytes 1 to 4 are 0, 0, 255, 255, the marker 15 and a 1-byte gap replace the
				// plain 2-byte gap.
				if (data[offset + 1] == 0 && data[offset + 2] == 0 && data[offset + 3] == 255 && data[offset + 4] == 255)
				{
					writer.WriteByte(15);
					writer.Advance(1);
				}
				else
				{
					writer.Advance(2);
				}
				// If byte 5 is 0 and byte 7 is 255, byte 8 gets its low six bits set (0x80 becomes
				// 0xBF). Nine input bytes give thirteen.
				if (data[offset + 5] == 0 && data[offset + 7] == 255)
				{
					writer.WriteBytes(data, offset + 5, 3);
					writer.WriteByte((byte)(data[offset + 8] | 0x3F));
				}
				else
				{
					writer.WriteBytes(data, offset + 5, 4);
				}
				offset += 9;
				break;
			case 38:
			case 39:
			case 40:
			{
				// The 2-byte length slot is reserved and patched after recursion, because
				// expansion changes the size: one nested code-1 token grows from 5 to 7.
				writer.WriteBytes(data, offset, 5);
				int length = BitConverter.ToUInt16(data, offset + 5);
				int start = writer.Length();
				writer.Advance(2);
				offset += 7;
				int[] result = ConvertTokens(data, offset, extraOffset, offset + length, writer, extraWriter, rowOffset, columnOffset, relative);
				offset = result[0];
				// Keeping the returned cursor lets array tokens inside and after the block read
				// consecutive values.
				extraOffset = result[1];
				writer.WriteBytesAt(start, BitConverter.GetBytes((ushort)(writer.Length() - start - 2)), 0, 2);
				break;
			}
			case 41:
			{
				// Same as above, with a 1-byte header and the length at offset+1.
				writer.WriteByte(data[offset]);
				int length = BitConverter.ToUInt16(data, offset + 1);
				int start = writer.Length();
				writer.Advance(2);
				offset += 3;
				int[] result = ConvertTokens(data, offset, extraOffset, offset + length, writer, extraWriter, rowOffset, columnOffset, relative);
				offset = result[0];
				extraOffset = result[1];
				writer.WriteBytesAt(start, BitConverter.GetBytes((ushort)(writer.Length() - start - 2)), 0, 2);
				break;
			}
			case 43:
				writer.WriteBytes(data, offset, 3);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 3, 2);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 5, 4);
				offset += 9;
				break;
			case 44:
				writer.WriteByte(data[offset]);
				offset++;
				// A 4-byte cell reference becomes 6 bytes.
				WriteCellReference(data, offset, writer, rowOffset, columnOffset);
				offset += 4;
				break;
			case 45:
				WriteAreaReference(data, offset, writer, rowOffset, columnOffset);
				offset += 9;
				break;
			case 57:
				writer.WriteBytes(data, offset, 7);
				offset += 7;
				break;
			case 58:
				// Both forms read 7 bytes and write 9; only the relative form checks the last 4
				// bytes as a cell reference.
				if (!relative)
				{
					writer.WriteBytes(data, offset, 5);
					writer.Advance(2);
					writer.WriteBytes(data, offset + 5, 2);
					offset += 7;
				}
				else
				{
					writer.WriteBytes(data, offset, 3);
					offset += 3;
					WriteCellReference(data, offset, writer, rowOffset, columnOffset);
					offset += 4;
				}
				break;
			case 59:
				writer.WriteBytes(data, offset, 5);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 5, 2);
				// Same marker and column checks as code 37, two bytes later; 11 input bytes give
				// 15.
				if (data[offset + 3] == 0 && data[offset + 4] == 0 && data[offset + 5] == 255 && data[offset + 6] == 255)
				{
					writer.WriteByte(15);
					writer.Advance(1);
				}
				else
				{
					writer.Advance(2);
				}
				if (data[offset + 7] == 0 && data[offset + 9] == 255)
				{
					writer.WriteBytes(data, offset + 7, 3);
					writer.WriteByte((byte)(data[offset + 10] | 0x3F));
				}
				else
				{
					writer.WriteBytes(data, offset + 7, 4);
				}
				offset += 11;
				break;
			case 60:
				writer.WriteBytes(data, offset, 5);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 5, 2);
				offset += 7;
				break;
			case 61:
				writer.WriteBytes(data, offset, 5);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 5, 2);
				writer.Advance(2);
				writer.WriteBytes(data, offset + 7, 4);
				offset += 11;
				break;
			default:
				writer.WriteByte(data[offset]);
				offset++;
				break;
			}
		}
		return new int[2]
		{
			offset,
			extraOffset
		};
	}

	/// <summary>
	/// Reads row (2 bytes), column and flags; a clear 0x80 or 0x40 bit fixes the row or column. A
	/// relative row above 65535 after rowOffset writes 15 into the gap, so row 65530 plus 10 gives
	/// 65540 and takes the marker.
	/// </summary>
	private static void WriteCellReference(byte[] data, int offset, ByteWriter writer, int rowOffset, int columnOffset)
	{
		bool rowFixed = (data[offset + 3] & 0x80) == 0;
		bool columnFixed = (data[offset + 3] & 0x40) == 0;
		int row = BitConverter.ToUInt16(data, offset);
		if (rowFixed || row + rowOffset <= 65535)
		{
			writer.WriteBytes(data, offset, 2);
			writer.Advance(2);
		}
		else
		{
			writer.WriteBytes(data, offset, 2);
			writer.WriteByte(15);
			writer.Advance(1);
		}
		offset += 2;
		// Column 250 plus columnOffset 10 is 260, so flags 0xC0 are written as 0xFF.
		if (columnFixed || data[offset] + columnOffset <= 255)
		{
			writer.WriteBytes(data, offset, 2);
		}
		else
		{
			writer.WriteByte(data[offset]);
			writer.WriteByte((byte)(data[offset + 1] | 0x3F));
		}
	}

	/// <summary>
	/// Applies the cell-reference rules to first row, last row, then each column with its flags,
	/// writing 12 bytes after the token.
	/// </summary>
	private static void WriteAreaReference(byte[] data, int offset, ByteWriter writer, int rowOffset, int columnOffset)
	{
		writer.WriteByte(data[offset]);
		offset++;
		bool firstRowFixed = (data[offset + 5] & 0x80) == 0;
		bool firstColumnFixed = (data[offset + 5] & 0x40) == 0;
		bool lastRowFixed = (data[offset + 7] & 0x80) == 0;
		bool lastColumnFixed = (data[offset + 7] & 0x40) == 0;
		int row = BitConverter.ToUInt16(data, offset);
		if (firstRowFixed || rowOffset + row <= 65535)
		{
			writer.WriteBytes(data, offset, 2);
			writer.Advance(2);
		}
		else
		{
			writer.WriteBytes(data, offset, 2);
			writer.WriteByte(15);
			writer.Advance(1);
		}
		offset += 2;
		row = BitConverter.ToUInt16(data, offset);
		if (lastRowFixed || rowOffset + row <= 65535)
		{
			writer.WriteBytes(data, offset, 2);
			writer.Advance(2);
		}
		else
		{
			writer.WriteBytes(data, offset, 2);
			writer.WriteByte(15);
			writer.Advance(1);
		}
		offset += 2;
		if (firstColumnFixed || data[offset] + columnOffset <= 255)
		{
			writer.WriteBytes(data, offset, 2);
		}
		else
		{
			writer.WriteByte(data[offset]);
			writer.WriteByte((byte)(data[offset + 1] | 0x3F));
		}
		offset += 2;
		if (lastColumnFixed || data[offset] + columnOffset <= 255)
		{
			writer.WriteBytes(data, offset, 2);
		}
		else
		{
			writer.WriteByte(data[offset]);
			writer.WriteByte((byte)(data[offset + 1] | 0x3F));
		}
	}

	/// <summary>
	/// Returns the offset after one array constant. Column and row counts are stored minus one, so
	/// bytes 1, 0, 0 mean 2 columns and 1 row; elements follow row by row.
	/// </summary>
	private static int WriteArray(byte[] data, int offset, ByteWriter writer)
	{
		int columns = data[offset] + 1;
		int rows = BitConverter.ToUInt16(data, offset + 1) + 1;
		offset += 3;
		writer.WriteBytes(BitConverter.GetBytes(columns), 0, 4);
		writer.WriteBytes(BitConverter.GetBytes(rows), 0, 4);
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				byte kind = data[offset];
				switch (kind)
				{
				// Kind 0 is written like an empty string: marker 1 and a 2-byte gap.
				case 0:
					writer.WriteByte(1);
					writer.Advance(2);
					offset += 9;
					break;
				case 1:
					offset++;
					writer.WriteByte(0);
					writer.WriteBytes(data, offset, 8);
					offset += 8;
					break;
				case 2:
				{
					offset++;
					// An empty string uses only the count and flag, 3 bytes after the kind byte.
					int length = BitConverter.ToUInt16(data, offset);
					if (length == 0)
					{
						writer.WriteByte(1);
						writer.Advance(2);
						offset += 3;
						break;
					}
					writer.WriteByte(1);
					string text = null;
					if (data[offset + 2] != 0)
					{
						text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
						offset += 3 + length * 2;
					}
					else
					{
						// Code page 28591 is ISO-8859-1, one byte per character; either way the
						// text is written as UTF-16 after its count.
						text = Encoding.GetEncoding(28591).GetString(data, offset + 3, length);
						offset += 3 + length;
					}
					writer.WriteBytes(BitConverter.GetBytes(length), 0, 2);
					writer.WriteBytes(Encoding.Unicode.GetBytes(text), 0, length * 2);
					break;
				}
				case 4:
					// Kind 4 becomes marker 2 with its value byte; the other 7 input bytes are
					// skipped.
					writer.WriteByte(2);
					writer.WriteByte(data[offset + 1]);
					offset += 9;
					break;
				case 16:
					writer.WriteByte(4);
					writer.WriteByte(data[offset + 1]);
					writer.Advance(3);
					offset += 9;
					break;
				}
			}
		}
		return offset;
	}
}
