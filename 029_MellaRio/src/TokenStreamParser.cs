/*
 * Decodes a byte stream in the CFF DICT layout into a Hashtable keyed by operator. ReadRecords
 * calls ReadToken until position reaches the end of the data. Operands collect in the shared
 * operands list, and each operator stores that list under its key and then starts a fresh list.
 */
using System;
using System.Collections;
using System.Text;

class TokenStreamParser
{
	private const short NibbleDecimalPoint = 10;

	private const short NibbleExponent = 11;

	private const short NibbleNegativeExponent = 12;

	private const short NibbleReserved = 13;

	private const short NibbleMinus = 14;

	private const short NibbleEnd = 15;

	private readonly byte[] data;

	private int position;

	private readonly Hashtable records;

	private ArrayList operands = new ArrayList();

	internal TokenStreamParser(byte[] data)
	{
		this.data = data;
		records = new Hashtable();
	}

	internal Hashtable ReadRecords()
	{
		while (position < data.Length)
		{
			ReadToken();
		}
		return records;
	}

	private void ReadToken()
	{
		byte[] array = new byte[5];
		array[0] = ReadByte();
		if (array[0] <= 21)
		{
			if (array[0] == 12)
			{
				// Escape byte 12 takes the next byte as a second code, so 12 followed by 7 gives
				// key 1207. Hashtable.Add throws on a repeated key.
				records.Add(1200 + ReadByte(), operands);
			}
			else
			{
				records.Add((int)array[0], operands);
			}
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
			// One-byte integers: 139 gives 0, 32 gives -107 and 246 gives 107.
			operands.Add(array[0] - 139);
			return;
		}
		array[1] = ReadByte();
		if (array[0] >= 247 && array[0] <= 250)
		{
			// Two-byte positive integers: 247,0 gives 108 and 250,255 gives 1131.
			operands.Add((array[0] - 247) * 256 + array[1] + 108);
			return;
		}
		if (array[0] >= 251 && array[0] <= 254)
		{
			// Mirrors the positive case, so 251,0 gives -108.
			operands.Add(-1 * (array[0] - 251) * 256 - array[1] - 108);
			return;
		}
		array[2] = ReadByte();
		if (array[0] == 28)
		{
			// The short cast keeps the 16-bit value signed, so 0xFF,0xFF gives -1.
			operands.Add((short)(array[1] << 8 | array[2]));
			return;
		}
		array[3] = ReadByte();
		array[4] = ReadByte();
		if (array[0] == 29)
		{
			operands.Add(array[1] << 24 | (array[2] << 16) | (array[3] << 8) | array[4]);
			return;
		}
		// Bytes 22 to 27, 31 and 255 reach this point after four more bytes have been consumed.
		throw new ArgumentException("The type is not " + array[0] + " in vulkanopt");
	}

	private double ReadReal()
	{
		bool flag = false;
		StringBuilder stringBuilder = new StringBuilder();
		while (!flag)
		{
			short c = ReadByte();
			short[] array = new short[2]
			{
				(short)((c & 0xF0) >> 4),
				(short)(c & 0xF)
			};
			// Each byte holds two nibbles, high one first. The end nibble stops the loop only
			// after both nibbles of its byte are handled.
			for (int i = 0; i < 2; i++)
			{
				if (array[i] >= 0 && array[i] <= 9)
				{
					stringBuilder.Append(array[i]);
					continue;
				}
				switch (array[i])
				{
				case NibbleDecimalPoint:
					stringBuilder.Append(".");
					break;
				case NibbleExponent:
					stringBuilder.Append("E");
					break;
				case NibbleNegativeExponent:
					stringBuilder.Append(",");
					break;
				case NibbleReserved:
					throw new ArgumentException("The type is not ");
				case NibbleMinus:
					stringBuilder.Append("-");
					break;
				case NibbleEnd:
					flag = true;
					break;
				}
			}
		}
		return ValueConverter2.ParseDoubleInvariant(stringBuilder.ToString());
	}

	private byte ReadByte()
	{
		byte[] array = data;
		int num = position;
		position = num + 1;
		return array[num];
	}
}
