/*
 * Reads and writes a fixed-size block made of a type-code byte, a sub-type byte and a payload,
 * followed by padding that fills up to the block length given by the caller. The encoded length is
 * the payload length plus 2, and both directions throw InvalidOperationException when the block is
 * too small to hold it. Padding is never read or written: the stream position is simply moved past
 * it. For example, a 5-byte payload in a 10-byte block takes 7 bytes and then skips 3.
 */
using System;

internal class DataBlock3
{
	internal byte subType;

	internal byte typeCode;

	internal byte[] payload;

	internal static DataBlock3 Read(BigEndianReader3 reader, int length, int blockLength)
	{
		if (blockLength < GetEncodedLength(length))
		{
			throw new InvalidOperationException("l < Size + Padding");
		}
		DataBlock3 block = new DataBlock3();
		// The type code comes before the sub-type on the stream, which is the reverse of the order
		// the fields are declared in; Write keeps the same stream order.
		block.typeCode = (byte)reader.ReadUInt8();
		block.subType = (byte)reader.ReadUInt8();
		block.payload = reader.ReadBytes(length);
		reader.BaseStream.Position += blockLength - GetEncodedLength(length);
		return block;
	}

	internal void Write(BigEndianWriter2 writer, int blockLength)
	{
		if (blockLength < GetEncodedLength(payload.Length))
		{
			throw new InvalidOperationException("l < Size() + Padding");
		}
		writer.WriteByte(typeCode);
		writer.WriteByte(subType);
		writer.WriteBytes(payload);
		writer.BaseStream.Position += blockLength - this.GetEncodedLength();
	}

	internal static int GetEncodedLength(int length)
	{
		return length + 2;
	}

	internal int GetEncodedLength()
	{
		return GetEncodedLength(payload.Length);
	}
}
