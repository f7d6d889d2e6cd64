/*
 * Reads and writes a record holding a 16-bit count followed by twice that many raw bytes.
 */
using System.IO;

internal class BinaryBlockRecord : BinaryRecord
{
	internal int Length()
	{
		return this.length;
	}

	internal void Length(int value)
	{
		this.length = value;
	}

	internal byte[] Data()
	{
		return this.data;
	}

	internal void Data(byte[] value)
	{
		this.data = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		this.Length(BinaryHelper.ReadUInt16(reader));
		// The count is in two-byte units, so a count of 5 reads 10 bytes.
		this.Data(reader.ReadBytes(this.Length() * 2));
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		BinaryHelper.WriteInt16FromInt(writer, this.Length());
		writer.Write(this.Data());
	}

	private int length;

	private byte[] data;
}
