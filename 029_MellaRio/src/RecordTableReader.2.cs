/*
 * Parses a byte stream of numeric operands, each followed by an operator, into a Hashtable keyed
 * by operator code. ReadTable calls ReadEntry until the shared position reaches the end of the
 * data. Each entry either adds one number to the pending operand list or, for an operator byte,
 * stores that list under the operator's key and starts a new list.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTableReader
{
	private const short RealDecimalPoint = 10;

	private const short RealExponent = 11;

	private const short RealNegativeExponent = 12;

	private const short RealReserved = 13;

	private const short RealMinus = 14;

	private const short RealEnd = 15;

	private readonly byte[] data;

	private int position;

	private readonly Hashtable table;

	private ArrayList operands = new ArrayList();

	internal RecordTableReader(byte[] bytes)
	{
		data = bytes;
		table = new Hashtable();
	}

	internal Hashtable ReadTable()
	{
		while (position < data.Length)
		{
			ReadEntry();
		}
		return table;
	}

	private void ReadEntry()
	{
		byte[] array = new byte[5];
		array[0] = ReadByte();
		if (array[0] <= 21)
		{
			if (array[0] == 12)
			{
				// Byte 12 is an escape: the next byte is added to 1200, so 12 then 7 gives key
				// 1207.
				table.Add(1200 + ReadByte(), operands);
			}
			else
			{
				// Hashtable.Add throws if the same operator key appears twice.
				table.Add((int)array[0], operands);
			}
			// A new list is needed because the old one now belongs to the table entry.
			operands = new ArrayList();
			return;
		}
		if (array[0] == 30)
		{
			operands.Add(ReadReal());
			return;
		}
		if (array[0] >= 32 && array[0] <= 246)
		{
			// One byte holds -107 to 107: 32 gives -107, 139 gives 0 and 246 gives 107.
			operands.Add(array[0] - 139);
			return;
		}
		array[1] = ReadByte();
		if (array[0] >= 247 && array[0] <= 250)
		{
			// Two bytes give 108 to 1131: 247,0 is 108 and 250,255 is 3*256+255+108 = 1131.
			operands.Add((array[0] - 247) * 256 + array[1] + 108);
			return;
		}
		if (array[0] >= 251 && array[0] <= 254)
		{
			// This is the negative mirror: 251,0 is -108 and 254,255 is -1131.
			operands.Add(-1 * (array[0] - 251) * 256 - array[1] - 108);
			return;
		}
		array[2] = ReadByte();
		if (array[0] == 28)
		{
			// Big-endian 16-bit value, kept as a short, so 28,0xFF,0xFF gives -1.
			operands.Add((short)(array[1] << 8 | array[2]));
			return;
		}
		array[3] = ReadByte();
		array[4] = ReadByte();
		// Any remaining lead byte (22–27, 31 or 255) throws, after five bytes have been read.
		if (array[0] != 29)
		{
			throw new ArgumentException(RecordTableEnumerator.Decode("꞉ꞵꟑꞝ\ua7abꟹﯽ갍ퟓﭽ﷏", 15));
		}
		operands.Add(array[1] << 24 | array[2] << 16 | array[3] << 8 | array[4]);
	}

	/// <summary>
	/// Reads bytes two nibbles at a time, high nibble first. Digits append themselves, nibbles
	/// 10–12 and 14 append decoded text, 13 throws and 15 ends the loop after the current byte.
	/// NumberFormatter3.ParseDouble then parses the collected text.
	/// </summary>
	private double ReadReal()
	{
		bool finished = false;
		StringBuilder text = new StringBuilder();
		while (!finished)
		{
			byte b = ReadByte();
			short[] nibbles = new short[2]
			{
				(short)((b & 0xF0) >> 4),
				(short)(b & 0xF)
			};
			for (int index = 0; index < 2; index++)
			{
				if (nibbles[index] >= 0 && nibbles[index] <= 9)
				{
					text.Append(nibbles[index]);
					continue;
				}
				switch (nibbles[index])
				{
				case 10:
					text.Append(RecordTableEnumerator.Decode("ꝳᨵꏑ餷", 10));
					break;
				case 11:
					text.Append(RecordTableEnumerator.Decode("-", 10));
					break;
				case 12:
					text.Append(RecordTableEnumerator.Decode("⥨餷", 10));
					break;
				case 13:
					throw new ArgumentException(RecordTableEnumerator.Decode("꞉ꞵꟑꞝ\ua7abꟹﯽ갍ퟓﭽ﷏", 10));
				case 14:
					text.Append(RecordTableEnumerator.Decode("蹐楴㉶뉸", 10));
					break;
				case 15:
					finished = true;
					break;
				}
			}
		}
		return NumberFormatter3.ParseDouble(text.ToString());
	}

	private byte ReadByte()
	{
		byte[] array = data;
		int index = position;
		position = index + 1;
		// Reading past the end throws IndexOutOfRangeException, so truncated data fails here.
		return array[index];
	}
}
