/*
 * Wraps a big-endian writer, passing raw bytes through and narrowing values to single bytes or to
 * 1 to 4 byte big-endian integers. WriteInt32Array picks one encoding width from size and uses it
 * for every element.
 */
using System;

internal class ByteWriter
{
	private readonly BigEndianWriter2 writer;

	public ByteWriter(BigEndianWriter2 writer)
	{
		this.writer = writer;
	}

	public void WriteBytes(byte[] bytes)
	{
		writer.WriteBytes(bytes);
	}

	public void WriteByte(short value)
	{
		writer.WriteByte((byte)value);
	}

	public void WriteUInt16(ushort value)
	{
		writer.WriteBigEndianUInt16((int)value);
	}

	public void WriteInt16(short value)
	{
		// Only 0 through 4 are accepted and anything else throws, so the single byte written
		// always holds one of those five values.
		if (value < 0 || value > 4)
		{
			throw new InvalidOperationException(spr4187.yzab(spr8921.IntegerOutofRange, 4));
		}
		writer.WriteByte((byte)value);
	}

	public void WriteInt32Array(int[] values, short size)
	{
		int[] array = values;
		for (int i = 0; i < array.Length; i++)
		{
			int value = array[i];
			// A size outside 1 to 4 matches no case, so the loop then writes nothing for any
			// element.
			switch (size)
			{
			case 1:
				writer.WriteByte((byte)value);
				break;
			case 2:
				writer.WriteBigEndianUInt16(value);
				break;
			case 3:
				writer.WriteBigEndianInt24(value);
				break;
			case 4:
				writer.WriteBigEndianUInt32((uint)value);
				break;
			}
		}
	}
}
