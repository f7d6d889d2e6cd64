/*
 * Copies one variable-length byte block from a reader so it can be written out unchanged. Read
 * reads a 16-bit kind and, for kind 3, a 16-bit count to size the block, then rewinds so the
 * copied bytes include those headers; WriteTo hands them to a sink.
 */
using System;
using LanvoDex.Actions;

internal class ByteBlock
{
	private ByteBlock()
	{
	}

	public int Length()
	{
		return this.data.Length;
	}

	public static ByteBlock Read(PositionedReader reader, int count)
	{
		ByteBlock block = new ByteBlock();
		long position = reader.BaseStream().Position;
		short kind = reader.ReadInt16();
		int length;
		if (kind == 0)
		{
			length = ByteBlock.LengthFromCount(count);
		}
		else
		{
			if (kind != 3)
			{
				throw new InvalidOperationException(PdfNamedAction.b(null, 17));
			}
			length = ByteBlock.LengthFromReader(reader);
		}
		reader.BaseStream().Position = position;
		block.data = reader.ReadBytes(length);
		return block;
	}

	private static int LengthFromCount(int count)
	{
		return count + 1;
	}

	private static int LengthFromReader(PositionedReader reader)
	{
		int count = (int)reader.ReadUInt16();
		// For a count of 2 this gives 3 + 2 * 3 + 2 = 11 bytes, counted from the kind field.
		return 3 + count * 3 + 2;
	}

	public void WriteTo(ByteSink sink)
	{
		sink.afee(this.data);
	}

	private byte[] data;
}
