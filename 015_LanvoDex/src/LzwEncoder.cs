/*
 * Compresses each buffer passed to Write into the inner stream as its own LZW stream. Every call
 * resets the bit writer and the dictionary and emits a clear code. It then writes variable-width
 * codes, most significant bit first, and ends with the end code and a zero-padded last byte.
 * Dictionary entries hold a code, a prefix code and an appended byte, stored in an open-addressing
 * hash table.
 */
using System.IO;

internal class LzwEncoder : DelegatingStream
{
	private const int TableSize = 5021;

	private const int ClearCode = 256;

	private const int EndCode = 257;

	private const int EmptyEntry = -1;

	private const int MaxCodeLength = 12;

	private MemoryStream input;

	private Coordinates[] table;

	private int currentByte;

	private byte bitMask;

	private int codeLength;

	public LzwEncoder(Stream stream)
		: base(stream)
	{
		InnerStream = stream;
		table = new Coordinates[5021];
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		input = new MemoryStream(buffer, offset, count);
		ResetBits();
		ClearTable();
		Encode();
	}

	private void ResetBits()
	{
		currentByte = 0;
		bitMask = 128;
		// Codes start at 9 bits because the 256 byte values plus the clear and end codes do not
		// fit in 8 bits.
		codeLength = 9;
	}

	private void ClearTable()
	{
		for (int i = 0; i < table.Length; i++)
		{
			table[i].X(EmptyEntry);
		}
	}

	private void FlushBits()
	{
		if (bitMask != 128)
		{
			InnerStream.WriteByte((byte)currentByte);
		}
	}

	private void WriteBit(bool bit)
	{
		if (bit)
		{
			currentByte |= bitMask;
		}
		bitMask >>= 1;
		if (bitMask == 0)
		{
			InnerStream.WriteByte((byte)currentByte);
			currentByte = 0;
			bitMask = 128;
		}
	}

	private void WriteCode(int code)
	{
		for (int mask = 1 << (codeLength - 1); mask != 0; mask >>= 1)
		{
			WriteBit((mask & code) != 0);
		}
	}

	private void Encode()
	{
		int nextCode = 258;
		int prefix = input.ReadByte();
		if (prefix == -1)
		{
			prefix = EndCode;
		}
		WriteCode(ClearCode);
		int value;
		while ((value = input.ReadByte()) != -1)
		{
			int slot = FindSlot(prefix, value);
			// The width grows when the next free code reaches the current limit; for example, 512
			// at 9 bits moves to 10 bits. At 4096 with 12 bits, the dictionary is reset instead.
			if (nextCode == 1 << codeLength)
			{
				if (codeLength >= MaxCodeLength)
				{
					nextCode = 258;
					ClearTable();
					WriteCode(ClearCode);
					codeLength = 9;
				}
				else
				{
					codeLength++;
				}
			}
			// An empty slot means the prefix followed by this byte is new, so it is recorded, the
			// prefix is output and matching restarts from the byte. A filled slot means a match,
			// whose code becomes the longer prefix.
			if (table[slot].X() == EmptyEntry)
			{
				table[slot].X(nextCode++);
				table[slot].Y(prefix);
				table[slot].Flags((byte)value);
				WriteCode(prefix);
				prefix = value;
			}
			else
			{
				prefix = table[slot].X();
			}
		}
		WriteCode(prefix);
		WriteCode(EndCode);
		FlushBits();
	}

	private int FindSlot(int prefix, int value)
	{
		int index = (value << (codeLength - 8)) ^ prefix;
		// Probing steps backward by TableSize minus index and wraps around. At most 3838 codes
		// (258 to 4095) are ever stored in 5021 slots, so an empty slot is always found.
		int step = (index == 0) ? 1 : (TableSize - index);
		while (true)
		{
			Coordinates entry = table[index];
			if (entry.X() == EmptyEntry)
			{
				return index;
			}
			if (entry.Y() == prefix && entry.Flags() == (byte)value)
			{
				return index;
			}
			index -= step;
			if (index < 0)
			{
				index += TableSize;
			}
		}
	}
}
