/*
 * Keeps a record's body as opaque bytes: Read asks the stream for Size() bytes, and Write emits
 * the held array as is.
 */
using System.IO;
internal class RawRecord : SizedRecord
{
	private byte[] data;

	internal RawRecord(int type, int length)
		: base(type, length)
	{
	}

	internal RawRecord(int type, byte[] data)
		: base(type, data.Length)
	{
		this.data = data;
	}

	internal override void Read(BinaryReader reader)
	{
		data = reader.ReadBytes(Size());
	}

	internal override void Write(BinaryWriter writer)
	{
		writer.Write(data);
	}

	internal byte[] GetData()
	{
		return data;
	}
}
