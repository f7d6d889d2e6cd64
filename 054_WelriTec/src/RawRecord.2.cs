using System.IO;
internal class RawRecord : RecordBase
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

	internal override void ReadFrom(BinaryReader reader)
	{
		data = reader.ReadBytes(ᜊ());
	}

	internal override void WriteTo(BinaryWriter writer)
	{
		writer.Write(data);
	}

	internal byte[] GetData()
	{
		return data;
	}
}
