/*
 * Reads typed values from an EndianReader. ReadInt16 and ReadInt16Copy both read one byte and
 * widen it to short.
 */
using System.Runtime.CompilerServices;

internal partial class RecordStream
{
	private readonly EndianReader reader;

	internal EndianReader Reader => reader;

	internal RecordStream(EndianReader A_0)
	{
		reader = A_0;
	}

	internal short ReadInt16()
	{
		return reader.ReadByte();
	}

	internal ushort ReadUInt16()
	{
		return reader.ReadUShort();
	}

	internal short ReadInt16Copy()
	{
		return reader.ReadByte();
	}

	internal int[] ReadBitRows(short A_0, int A_1)
	{
		int[] array = new int[A_1];
		// Each value takes A_0 bytes, most significant first, so bytes 0x12, 0x34 with A_0 = 2
		// give 0x1234. With more than four bytes, the leading bytes are shifted out of the int.
		byte[] array2 = reader.ReadBytes(A_0 * A_1);
		for (int i = 0; i < A_1; i++)
		{
			for (int j = 0; j < A_0; j++)
			{
				array[i] |= array2[i * A_0 + j];
				if (A_0 - j - 1 > 0)
				{
					array[i] <<= 8;
				}
			}
		}
		return array;
	}

	internal RecordChunk CreateCursor()
	{
		return new RecordChunk(this);
	}
}
