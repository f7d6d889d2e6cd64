/*
 * LZW-encodes each buffer passed to Write as a separate, self-contained code stream on the inner
 * stream. Every call resets the bit writer and the hash table and emits a clear code. It then
 * encodes, ends with the end-of-data code and pads the last byte. Codes are written most
 * significant bit first, starting at 9 bits.
 */
using System.IO;

internal class LzwEncodeStream : FilterStreamBase
{
	private const int TableSize = 5021;

	private const int ClearCode = 256;

	private const int EndOfData = 257;

	private const int EmptyCode = -1;

	private const int MaxCodeLength = 12;

	private MemoryStream input;

	private LzwTableEntry[] table;

	private int currentByte;

	private byte bitMask;

	private int codeLength;

	public LzwEncodeStream(Stream stream)
		: base(stream)
	{
		innerStream = stream;
		table = new LzwTableEntry[5021];
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		input = new MemoryStream(buffer, offset, count);
		ResetState();
		ResetTable();
		Encode();
	}

	private void ResetState()
	{
		currentByte = 0;
		bitMask = 128;
		codeLength = 9;
	}

	private void ResetTable()
	{
		for (int i = 0; i < table.Length; i++)
		{
			table[i].SetCode(-1);
		}
	}

	private void FlushBits()
	{
		if (bitMask != 128)
		{
			innerStream.WriteByte((byte)currentByte);
		}
	}

	private void WriteBit(bool bit)
	{
		if (bit)
		{
			currentByte |= bitMask;
		}
		bitMask = (byte)(bitMask >> 1);
		if (bitMask == 0)
		{
			innerStream.WriteByte((byte)currentByte);
			currentByte = 0;
			bitMask = 128;
		}
	}

	private void WriteCode(int code)
	{
		// For a 9-bit code the mask starts at 256 and halves down to 1.
		for (int mask = 1 << codeLength - 1; mask > 0; mask >>= 1)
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
			prefix = 257;
		}
		WriteCode(256);
		int current;
		while ((current = input.ReadByte()) != -1)
		{
			int index = FindEntry(prefix, current);
			// The width grows when the next code would not fit: at 512 it becomes 10 bits. At 4096
			// with 12 bits, the table is cleared and the width returns to 9.
			if (nextCode == 1 << codeLength)
			{
				if (codeLength >= MaxCodeLength)
				{
					nextCode = 258;
					ResetTable();
					WriteCode(256);
					codeLength = 9;
				}
				else
				{
					codeLength++;
				}
			}
			if (table[index].GetCode() == -1)
			{
				table[index].SetCode(nextCode++);
				table[index].SetPrefix(prefix);
				table[index].SetSuffix((byte)current);
				WriteCode(prefix);
				prefix = current;
			}
			else
			{
				prefix = table[index].GetCode();
			}
		}
		WriteCode(prefix);
		WriteCode(257);
		FlushBits();
	}

	private int FindEntry(int prefix, int suffix)
	{
		// The table is an open-addressing hash over 5021 slots. For example, suffix 65 and prefix
		// 66 at 9 bits give 130 ^ 66 = 192, and probing then steps back by 4829 with wrap-around.
		int index = (suffix << codeLength - 8) ^ prefix;
		int step = ((index == 0) ? 1 : (5021 - index));
		while (true)
		{
			LzwTableEntry entry = table[index];
			if (entry.GetCode() == -1)
			{
				return index;
			}
			if (entry.GetPrefix() == prefix && entry.GetSuffix() == (byte)suffix)
			{
				return index;
			}
			index -= step;
			if (index < 0)
			{
				index += 5021;
			}
		}
	}
}
