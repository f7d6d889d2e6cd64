/*
 * Serializes one cell record into a byte buffer. The buffer holds a 2-byte flags field, a 4-byte
 * index, a length byte and an encoding byte, then the text bytes and an optional payload. For
 * example, three text bytes and no payload give a size of 11.
 */
using System;

internal class DataRecordWriter : PacketBase
{
internal DataRecordWriter()
{
	this.Tag(35);
}

internal void WriteRecord(CellRecord3 record)
{
	Byte[] textBytes = null;
	// When IsFlagOne is true, the text is replaced by a single sortOrder byte.
	if (record.IsFlagOne())
	{
		Byte[] singleByte = new Byte[1];
		singleByte[0] = (Byte)record.sortOrder;
		textBytes = singleByte;
	}
	else
	{
		textBytes = SpreadsheetUtilities.EncodeAsSingleByteChars(record.Text());
	}

	// The size is cast to Int16, so a total above 32767 wraps around.
	this.Size((Int16)(8 + textBytes.Length));
	if (record.Payload() != null)
	{
		this.Size((Int16)(this.Size() + (Int16)record.Payload().Length));
	}

	this.data = new Byte[this.Size()];
	Array.Copy(BitConverter.GetBytes(record.Flags()), 0, this.data, 0, 2);
	Array.Copy(BitConverter.GetBytes(record.Index()), 0, this.data, 2, 4);

	if (record.IsFlagOne())
	{
		this.data[6] = 1;
	}
	else
	{
		this.data[6] = (Byte)record.Text().Length;
		// This byte is 0 when the encoded byte count equals the character count, and 1 otherwise.
		this.data[7] = (Byte)(textBytes.Length == record.Text().Length ? 0 : 1);
	}

	Array.Copy(textBytes, 0, this.data, 8, textBytes.Length);

	if (record.Payload() != null)
	{
		Array.Copy(record.Payload(), 0, this.data, 8 + textBytes.Length, record.Payload().Length);
	}
}
}
