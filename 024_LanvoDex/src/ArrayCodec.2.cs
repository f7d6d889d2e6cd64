/*
 * Reads and writes runs of short values framed by push opcodes. Decode gathers values across
 * consecutive headers until it meets any other opcode. Encode always writes NpushW headers.
 */
using System;

internal class ArrayCodec
{
	private const short NpushB = 64;

	private const short NpushW = 65;

	private const short PushBFirst = 176;

	private const short PushBLast = 183;

	private const short PushWFirst = 184;

	private const short PushWLast = 191;

	internal static int[] Decode(ByteReader2 reader)
	{
		IntList values = new IntList();
		while (true)
		{
			short opcode = reader.abac();
			bool isWord;
			int count;
			if (opcode == NpushB)
			{
				isWord = false;
				count = reader.abac();
			}
			else if (opcode == NpushW)
			{
				isWord = true;
				count = reader.abac();
			}
			else if (opcode >= PushBFirst && opcode <= PushBLast)
			{
				isWord = false;
				// Short forms carry the count in the opcode itself: 178 gives 178 - 176 + 1 = 3
				// values, each read with abac.
				count = opcode - PushBFirst + 1;
			}
			else if (opcode >= PushWFirst && opcode <= PushWLast)
			{
				isWord = true;
				count = opcode - PushWFirst + 1;
			}
			else
			{
				// Any other opcode ends the list, and the aazu() stream is moved back by one so
				// the next reader sees that opcode again.
				reader.aazu().Position -= 1L;
				return values.ToArray();
			}
			for (int i = 0; i < count; i++)
			{
				short value;
				if (isWord)
				{
					value = reader.aazy();
				}
				else
				{
					value = reader.abac();
				}
				values.Add(value);
			}
		}
	}

	public static void Encode(OutputWriter writer, short[] values)
	{
		int index = 0;
		while (index < values.Length)
		{
			// Counts stay within one byte: 600 values become runs of 255, 255 and 90, and an empty
			// array writes nothing.
			int count = Math.Min(255, values.Length - index);
			WriteHeader(writer, count);
			for (int i = 0; i < count; i++)
			{
				writer.aazs(values[index++]);
			}
		}
	}

	private static void WriteHeader(OutputWriter writer, int count)
	{
		writer.aazq((byte)NpushW);
		writer.aazq((byte)count);
	}
}
