/*
 * Builds the payload of record 39 from a CellRecord in two passes: it first adds up the byte
 * length, then fills a buffer of exactly that size in the same field order. The layout is a 4-byte
 * flags value, a 1-byte mode, a 4-byte index, then text, the data block and the note. Title,
 * comment, description and hint follow only when the cell is protected and not locked. Each string
 * gets length*2+4 bytes, or a 4-byte 0xFF marker when it is null.
 */
using System;

internal class CellSerializer : BiffRecord
{
	internal CellSerializer()
	{
		recordId = 39;
	}

	internal void SerializeCell(CellRecord A_0)
	{
		// The starting 9 covers the fixed header: 4 flag bytes, 1 mode byte and 4 index bytes.
		int num = 9;
		string text = A_0.Text();
		if (text != null)
		{
			num += text.Length * 2 + 4;
		}
		else
		{
			num += 4;
		}
		byte[] source = A_0.Data();
		byte[] array2 = null;
		if (source != null)
		{
			array2 = new byte[source.Length];
			Array.Copy(source, 0, array2, 0, source.Length);
			num += array2.Length;
		}
		else
		{
			// With no data block, 8 bytes are still reserved; the write pass only skips them, so
			// they stay zero in the new buffer.
			num += 8;
		}
		if (A_0.Note() != null)
		{
			num += A_0.Note().Length * 2 + 4;
		}
		else
		{
			num += 4;
		}
		// This test must match the one in the write pass, or the buffer size and the bytes written
		// would disagree.
		if (A_0.IsProtected && !A_0.IsLocked)
		{
			if (A_0.Title != null)
			{
				num += A_0.Title.Length * 2 + 4;
			}
			else
			{
				num += 4;
			}
			if (A_0.Comment != null)
			{
				num += A_0.Comment.Length * 2 + 4;
			}
			else
			{
				num += 4;
			}
			if (A_0.Description != null)
			{
				num += A_0.Description.Length * 2 + 4;
			}
			else
			{
				num += 4;
			}
			if (A_0.Hint != null)
			{
				num += A_0.Hint.Length * 2 + 4;
			}
			else
			{
				num += 4;
			}
		}
		data = new byte[num];
		Array.Copy(BitConverter.GetBytes((int)A_0.Flags), 0, data, 0, 4);
		data[4] = A_0.Mode;
		// The index is stored one lower, so Index() 1 is written as 0.
		Array.Copy(BitConverter.GetBytes(A_0.Index() - 1), 0, data, 5, 4);
		int num3 = 9;
		// Four 0xFF bytes stand in for any null string.
		byte[] array = new byte[4]
		{
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue
		};
		if (text != null)
		{
			BinaryCodec.WriteString(data, ref num3, text);
		}
		else
		{
			Array.Copy(array, 0, data, num3, 4);
			num3 += 4;
		}
		if (array2 != null)
		{
			Array.Copy(array2, 0, data, num3, array2.Length);
			num3 += array2.Length;
		}
		else
		{
			num3 += 8;
		}
		if (A_0.Note() != null)
		{
			BinaryCodec.WriteString(data, ref num3, A_0.Note());
		}
		else
		{
			Array.Copy(array, 0, data, num3, 4);
			num3 += 4;
		}
		if (A_0.IsProtected && !A_0.IsLocked)
		{
			if (A_0.Title != null)
			{
				BinaryCodec.WriteString(data, ref num3, A_0.Title);
			}
			else
			{
				Array.Copy(array, 0, data, num3, 4);
				num3 += 4;
			}
			if (A_0.Comment != null)
			{
				BinaryCodec.WriteString(data, ref num3, A_0.Comment);
			}
			else
			{
				Array.Copy(array, 0, data, num3, 4);
				num3 += 4;
			}
			if (A_0.Description != null)
			{
				BinaryCodec.WriteString(data, ref num3, A_0.Description);
			}
			else
			{
				Array.Copy(array, 0, data, num3, 4);
				num3 += 4;
			}
			if (A_0.Hint != null)
			{
				BinaryCodec.WriteString(data, ref num3, A_0.Hint);
			}
			else
			{
				Array.Copy(array, 0, data, num3, 4);
				num3 += 4;
			}
		}
	}
}
