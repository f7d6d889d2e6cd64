/*
 * Rewrites a byte stream of one-byte-coded tokens into a wider layout. Each token's fields are
 * copied, and `Advance` skips output bytes wherever the output needs more room. `EncodeBlock`
 * picks the input range and packs the result. `ConvertTokens` walks the tokens, recursing into
 * tokens that carry a nested length, and carries a second read position into a trailing section
 * that `ConvertArrayConstant` consumes in token order. `ConvertReference` and `ConvertArea` widen
 * row fields, and `InsertPadding` separately widens a record's data by two bytes.
 */
using System;
using System.Text;

internal class RecordSerializer2
{
	/// <summary>
	/// Leaves null data or data shorter than two bytes unchanged. Otherwise it stores a new array
	/// two bytes longer.
	/// </summary>
	internal static void InsertPadding(CellRecord3 record)
	{
		byte[] data = record.Data();
		if (data != null)
		{
			if (data.Length < 2)
			{
				return;
			}
			if (data.Length == 2)
			{
				record.SetData(new byte[4]);
				return;
			}
			// Keeps the first two bytes, leaves a two-byte gap, then shifts the rest. For example,
			// `a b c d e` becomes `a b _ _ c d e`, and the gap holds zeros from the fresh array.
			byte[] padded = new byte[data.Length + 2];
			Array.Copy(data, 0, padded, 0, 2);
			Array.Copy(data, 2, padded, 4, data.Length - 2);
			record.SetData(padded);
		}
	}

	/// <summary>
	/// With an offset other than -1, converts from `offset` to the end of `data` and returns only
	/// the converted bytes. With -1, the first two bytes give the token length, and any bytes after
	/// those tokens form the trailing section.
	/// </summary>
	public static byte[] EncodeBlock(byte[] data, int offset, int rowOffset, int columnOffset, bool adjustExternalReferences)
	{
		int length = data.Length;
		int end = length;
		int extraStart = end;
		bool hasHeader = false;
		ByteWriter writer;
		ByteWriter extraWriter = null;
		if (offset != -1)
		{
			writer = new ByteWriter(length * 2);
		}
		else
		{
			offset = 2;
			length = BitConverter.ToUInt16(data, 0);
			// The token bytes end at `length + 2`, and the trailing section starts there. For
			// example, a prefix of 10 with 20 bytes in all gives `end = 12` and an 8-byte trailing
			// section.
			extraStart = end = length + offset;
			writer = new ByteWriter(length * 2);
			if (extraStart != data.Length)
			{
				extraWriter = new ByteWriter(data.Length - extraStart);
			}
			hasHeader = true;
		}
		ConvertTokens(data, offset, extraStart, end, writer, extraWriter, rowOffset, columnOffset, adjustExternalReferences);
		if (!hasHeader)
		{
			byte[] plain = new byte[writer.Length()];
			writer.CopyTo(plain, 0);
			return plain;
		}
		// The layout is a 4-byte token length, the tokens, a 4-byte trailing length, then the
		// trailing bytes. The second length slot is always reserved. For example, 13 token bytes
		// and no trailing section give 4+13+4 = 21 bytes.
		int size = 4 + writer.Length() + 4 + ((extraWriter != null) ? extraWriter.Length() : 0);
		byte[] result = new byte[size];
		Array.Copy(BitConverter.GetBytes(writer.Length()), 0, result, 0, 4);
		writer.CopyTo(result, 4);
		int extraOffset = 4 + writer.Length();
		if (extraWriter != null)
		{
			Array.Copy(BitConverter.GetBytes(extraWriter.Length()), 0, result, extraOffset, 4);
			extraWriter.CopyTo(result, extraOffset + 4);
		}
		return result;
	}

	/// <summary>
	/// Returns the input position where it stopped and the trailing-section position, so a
	/// recursive caller resumes both. The loop stops once `position` reaches `end`, but a token's
	/// full width is read even if it crosses `end`.
	/// </summary>
	private static int[] ConvertTokens(byte[] data, int position, int extraPosition, int end, ByteWriter writer, ByteWriter extraWriter, int rowOffset, int columnOffset, bool adjustExternalReferences)
	{
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			case 2:
			case 36:
			case 42:
			case 68:
			case 74:
			case 100:
			case 106:
				// Five-byte tokens become seven: three bytes, two skipped bytes, then the last
				// two.
				writer.WriteBytes(data, position, 3);
				writer.Advance(2);
				writer.WriteBytes(data, position + 3, 2);
				position += 5;
				break;
			case 23:
			{
				// The second byte is a character count and the third is a flag. Zero-count strings
				// take three bytes.
				byte charCount = data[position + 1];
				if (charCount == 0)
				{
					writer.WriteBytes(data, position, 2);
					writer.WriteByte(0);
					position += 3;
				}
				else if (data[position + 2] != 0)
				{
					writer.WriteBytes(data, position, 2);
					writer.WriteByte(0);
					writer.WriteBytes(data, position + 3, charCount * 2);
					position += charCount * 2 + 3;
				}
				else
				{
					// Single-byte characters are widened to two bytes each, with a zero high byte.
					// For example, 3 characters take 6 input bytes and give 9 output bytes.
					writer.WriteBytes(data, position, 3);
					byte[] chars = new byte[charCount * 2];
					for (int i = 0; i < charCount; i++)
					{
						chars[i * 2] = data[position + 3 + i];
					}
					writer.WriteBytes(chars, 0, chars.Length);
					position += charCount + 3;
				}
				break;
			}
			case 24:
				// The second byte selects the width: 14 bytes for 25, 6 for 29, otherwise only the
				// first byte.
				if (data[position + 1] == 25)
				{
					writer.WriteBytes(data, position, 14);
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					writer.WriteBytes(data, position, 6);
					position += 6;
				}
				else
				{
					writer.WriteByte(data[position]);
					position++;
				}
				break;
			case 25:
			{
				byte attribute = data[position + 1];
				// Attributes 1 and 16 are copied as 4 bytes. Attribute 4 is skipped over its
				// 2-byte length plus 4, so a length of 6 skips 10 bytes. Any other attribute is
				// skipped as 4 bytes and writes nothing.
				int size = 4;
				switch (attribute)
				{
				case 1:
				case 16:
					writer.WriteBytes(data, position, size);
					break;
				case 4:
					size = BitConverter.ToUInt16(data, position + 4) + 4;
					break;
				}
				position += size;
				break;
			}
			case 28:
			case 29:
				writer.WriteBytes(data, position, 2);
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				writer.WriteBytes(data, position, 3);
				position += 3;
				break;
			case 31:
				writer.WriteBytes(data, position, 9);
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				// Writes the token byte and leaves 14 output bytes. The token's values come from
				// the next array constant in the trailing section, whose position must advance in
				// the same order as these tokens.
				writer.WriteByte(data[position]);
				writer.Advance(14);
				extraPosition = ConvertArrayConstant(data, extraPosition, extraWriter);
				position += 8;
				break;
			case 34:
			case 66:
			case 98:
				writer.WriteBytes(data, position, 4);
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				writer.WriteBytes(data, position, 5);
				position += 5;
				break;
			case 37:
			case 69:
			case 101:
				writer.WriteBytes(data, position, 3);
				writer.Advance(2);
				writer.WriteBytes(data, position + 3, 2);
				// Fields 1–4 equal to `00 00 FF FF` place 15 in the first byte of the skipped
				// pair. Later, a zero byte 5 with byte 7 equal to 255 sets the low six bits of
				// byte 8. Nine input bytes give 13 output bytes.
				if (data[position + 1] == 0 && data[position + 2] == 0 && data[position + 3] == 255 && data[position + 4] == 255)
				{
					writer.WriteByte(15);
					writer.Advance(1);
				}
				else
				{
					writer.Advance(2);
				}
				if (data[position + 5] == 0 && data[position + 7] == 255)
				{
					writer.WriteBytes(data, position + 5, 3);
					writer.WriteByte((byte)(data[position + 8] | 63));
				}
				else
				{
					writer.WriteBytes(data, position + 5, 4);
				}
				position += 9;
				break;
			case 38:
			case 39:
			case 40:
			case 70:
			case 71:
			case 72:
			case 102:
			case 103:
			case 104:
			{
				// Copies the five-byte header and reads the nested length at offset 5. It reserves
				// two output bytes, converts exactly that many input bytes recursively, and then
				// patches the reserved slot with the output length. For example, one nested 5-byte
				// token of type 1 gives a patched length of 7.
				writer.WriteBytes(data, position, 5);
				int subLength = BitConverter.ToUInt16(data, position + 5);
				int lengthPosition = writer.Length();
				writer.Advance(2);
				position += 7;
				int[] state = ConvertTokens(data, position, extraPosition, position + subLength, writer, extraWriter, rowOffset, columnOffset, adjustExternalReferences);
				position = state[0];
				extraPosition = state[1];
				writer.WriteBytesAt(lengthPosition, BitConverter.GetBytes((ushort)(writer.Length() - lengthPosition - 2)), 0, 2);
				break;
			}
			case 41:
			case 73:
			case 105:
			{
				// Same as the nested case above, but with a one-byte header and the length at
				// offset 1.
				writer.WriteByte(data[position]);
				int subLength = BitConverter.ToUInt16(data, position + 1);
				int lengthPosition = writer.Length();
				writer.Advance(2);
				position += 3;
				int[] state = ConvertTokens(data, position, extraPosition, position + subLength, writer, extraWriter, rowOffset, columnOffset, adjustExternalReferences);
				position = state[0];
				extraPosition = state[1];
				writer.WriteBytesAt(lengthPosition, BitConverter.GetBytes((ushort)(writer.Length() - lengthPosition - 2)), 0, 2);
				break;
			}
			case 43:
			case 75:
			case 107:
				// Nine bytes become 13, with a two-byte gap after byte 3 and after byte 5.
				writer.WriteBytes(data, position, 3);
				writer.Advance(2);
				writer.WriteBytes(data, position + 3, 2);
				writer.Advance(2);
				writer.WriteBytes(data, position + 5, 4);
				position += 9;
				break;
			case 44:
			case 76:
			case 108:
				// The four-byte reference after the token byte becomes six bytes.
				writer.WriteByte(data[position]);
				position++;
				ConvertReference(data, position, writer, rowOffset, columnOffset);
				position += 4;
				break;
			case 45:
			case 77:
			case 109:
				// `ConvertArea` consumes the token byte plus eight field bytes and writes 13
				// bytes.
				ConvertArea(data, position, writer, rowOffset, columnOffset);
				position += 9;
				break;
			case 57:
			case 89:
			case 121:
				writer.WriteBytes(data, position, 7);
				position += 7;
				break;
			case 58:
			case 90:
			case 122:
				// Either way, seven input bytes give nine output bytes. Only the adjusting path
				// runs the last four bytes through `ConvertReference`.
				if (!adjustExternalReferences)
				{
					writer.WriteBytes(data, position, 5);
					writer.Advance(2);
					writer.WriteBytes(data, position + 5, 2);
					position += 7;
				}
				else
				{
					writer.WriteBytes(data, position, 3);
					position += 3;
					ConvertReference(data, position, writer, rowOffset, columnOffset);
					position += 4;
				}
				break;
			case 59:
			case 91:
			case 123:
				writer.WriteBytes(data, position, 5);
				writer.Advance(2);
				writer.WriteBytes(data, position + 5, 2);
				// Same rule as tokens 37/69/101, shifted by two bytes. Eleven input bytes give 15
				// output bytes.
				if (data[position + 3] == 0 && data[position + 4] == 0 && data[position + 5] == 255 && data[position + 6] == 255)
				{
					writer.WriteByte(15);
					writer.Advance(1);
				}
				else
				{
					writer.Advance(2);
				}
				if (data[position + 7] == 0 && data[position + 9] == 255)
				{
					writer.WriteBytes(data, position + 7, 3);
					writer.WriteByte((byte)(data[position + 10] | 63));
				}
				else
				{
					writer.WriteBytes(data, position + 7, 4);
				}
				position += 11;
				break;
			case 60:
			case 92:
			case 124:
				writer.WriteBytes(data, position, 5);
				writer.Advance(2);
				writer.WriteBytes(data, position + 5, 2);
				position += 7;
				break;
			case 61:
			case 93:
			case 125:
				// Eleven bytes become 15, with two-byte gaps after bytes 5 and 7.
				writer.WriteBytes(data, position, 5);
				writer.Advance(2);
				writer.WriteBytes(data, position + 5, 2);
				writer.Advance(2);
				writer.WriteBytes(data, position + 7, 4);
				position += 11;
				break;
			default:
				// Any token without a case is copied as one byte.
				writer.WriteByte(data[position]);
				position++;
				break;
			}
		}
		return new int[2]
		{
			position,
			extraPosition
		};
	}

	/// <summary>
	/// Reads a 2-byte row and a 2-byte column whose second byte holds flag bits 0x80 and 0x40. It
	/// writes 2 row bytes plus 2 more, then 2 column bytes.
	/// </summary>
	private static void ConvertReference(byte[] data, int position, ByteWriter writer, int rowOffset, int columnOffset)
	{
		bool rowAbsolute = (data[position + 3] & 128) == 0;
		bool columnAbsolute = (data[position + 3] & 64) == 0;
		int row = BitConverter.ToUInt16(data, position);
		// When bit 0x80 is set and the shifted row passes 65535, the extra row byte is 15 instead
		// of a gap. For example, row 65530 with offset 10 gives 65540.
		if (rowAbsolute || row + rowOffset <= 65535)
		{
			writer.WriteBytes(data, position, 2);
			writer.Advance(2);
		}
		else
		{
			writer.WriteBytes(data, position, 2);
			writer.WriteByte(15);
			writer.Advance(1);
		}
		position += 2;
		// When bit 0x40 is set and the first column byte plus the offset passes 255, the flag byte
		// gets its low six bits set.
		if (columnAbsolute || data[position] + columnOffset <= 255)
		{
			writer.WriteBytes(data, position, 2);
		}
		else
		{
			writer.WriteByte(data[position]);
			writer.WriteByte((byte)(data[position + 1] | 63));
		}
	}

	/// <summary>
	/// Copies the token byte, then treats two rows and two columns. Each row gets the same overflow
	/// rule as `ConvertReference`, taking its flag from the matching column's second byte.
	/// </summary>
	private static void ConvertArea(byte[] data, int position, ByteWriter writer, int rowOffset, int columnOffset)
	{
		writer.WriteByte(data[position]);
		position++;
		bool firstRowAbsolute = (data[position + 5] & 128) == 0;
		bool firstColumnAbsolute = (data[position + 5] & 64) == 0;
		bool lastRowAbsolute = (data[position + 7] & 128) == 0;
		bool lastColumnAbsolute = (data[position + 7] & 64) == 0;
		int row = BitConverter.ToUInt16(data, position);
		if (firstRowAbsolute || rowOffset + row <= 65535)
		{
			writer.WriteBytes(data, position, 2);
			writer.Advance(2);
		}
		else
		{
			writer.WriteBytes(data, position, 2);
			writer.WriteByte(15);
			writer.Advance(1);
		}
		position += 2;
		row = BitConverter.ToUInt16(data, position);
		if (lastRowAbsolute || rowOffset + row <= 65535)
		{
			writer.WriteBytes(data, position, 2);
			writer.Advance(2);
		}
		else
		{
			writer.WriteBytes(data, position, 2);
			writer.WriteByte(15);
			writer.Advance(1);
		}
		position += 2;
		if (firstColumnAbsolute || data[position] + columnOffset <= 255)
		{
			writer.WriteBytes(data, position, 2);
		}
		else
		{
			writer.WriteByte(data[position]);
			writer.WriteByte((byte)(data[position + 1] | 63));
		}
		position += 2;
		if (lastColumnAbsolute || data[position] + columnOffset <= 255)
		{
			writer.WriteBytes(data, position, 2);
		}
		else
		{
			writer.WriteByte(data[position]);
			writer.WriteByte((byte)(data[position + 1] | 63));
		}
	}

	private static int ConvertArrayConstant(byte[] data, int position, ByteWriter writer)
	{
		// Both stored counts are one less than the real ones. For example, bytes `1 0 0` mean 2
		// columns and 1 row, and each count is written as four bytes.
		int columns = data[position] + 1;
		int rows = BitConverter.ToUInt16(data, position + 1) + 1;
		position += 3;
		writer.WriteBytes(BitConverter.GetBytes(columns), 0, 4);
		writer.WriteBytes(BitConverter.GetBytes(rows), 0, 4);
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				byte type = data[position];
				switch (type)
				{
				// Input elements take 9 bytes, except strings, which use a 2-byte count, a flag
				// and the characters.
				case 0:
					writer.WriteByte(1);
					writer.Advance(2);
					position += 9;
					break;
				case 1:
					position++;
					writer.WriteByte(0);
					writer.WriteBytes(data, position, 8);
					position += 8;
					break;
				case 2:
				{
					position++;
					int charCount = BitConverter.ToUInt16(data, position);
					if (charCount == 0)
					{
						writer.WriteByte(1);
						writer.Advance(2);
						position += 3;
					}
					else
					{
						writer.WriteByte(1);
						string text;
						if (data[position + 2] != 0)
						{
							// A nonzero flag means two bytes per character. Otherwise each byte is
							// widened into one character before being re-encoded as UTF-16.
							text = Encoding.Unicode.GetString(data, position + 3, charCount * 2);
							position += 3 + charCount * 2;
						}
						else
						{
							char[] compressed = new char[charCount];
							for (int i = 0; i < charCount; i++)
							{
								compressed[i] = (char)data[position + 3 + i];
							}
							text = new string(compressed);
							position += 3 + charCount;
						}
						writer.WriteBytes(BitConverter.GetBytes(charCount), 0, 2);
						writer.WriteBytes(Encoding.Unicode.GetBytes(text), 0, charCount * 2);
					}
					break;
				}
				case 4:
					// Type 4 becomes type 2 with its one value byte, and type 16 becomes type 4
					// with three skipped bytes.
					writer.WriteByte(2);
					writer.WriteByte(data[position + 1]);
					position += 9;
					break;
				case 16:
					writer.WriteByte(4);
					writer.WriteByte(data[position + 1]);
					writer.Advance(3);
					position += 9;
					break;
				}
			}
		}
		return position;
	}
}
