/*
 * Reads a variable-length block as raw bytes, including its leading 16-bit format number, and
 * writes those bytes back unchanged.
 */
using LanvoDex.Actions;
using System;

internal class ByteBlock
{
	private byte[] data;

	private ByteBlock()
	{
	}

	public int Length()
	{
		return data.Length;
	}

	public static ByteBlock Read(PdfDataReader reader, int count)
	{
		ByteBlock result = new ByteBlock();
		// The start is saved so that the bytes read to size the block are read again as part of
		// the block.
		long position = reader.BaseStream().Position;
		short format = reader.ReadInt16();
		int length;
		if (format == 0)
		{
			length = GetLength(count);
		}
		else if (format == 3)
		{
			length = GetLength(reader);
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 18));
		}
		reader.BaseStream().Position = position;
		result.data = reader.ReadBytes(length);
		return result;
	}

	private static int GetLength(int count)
	{
		return count + 1;
	}

	private static int GetLength(PdfDataReader reader)
	{
		int rangeCount = reader.ReadUInt16();
		// The length covers the whole block. For example, 2 ranges give 3 + 6 + 2 = 11 bytes.
		return 3 + rangeCount * 3 + 2;
	}

	public void Write(ByteWriter writer)
	{
		writer.WriteBytes(data);
	}
}
