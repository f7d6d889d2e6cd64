/// <summary>
/// Writes a packet tagged in its constructor; a non-null payload adds a fixed 16-bit value, a
/// 16-bit length and the bytes after the base fields.
/// </summary>
internal class BinaryPayloadMessage : PacketBase
{
	private byte[] data;

	internal BinaryPayloadMessage()
	{
		Tag(144);
	}

	internal byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		base.WriteTo(writer);
		if (data != null)
		{
			writer.WriteInt16(512);
			writer.Write((short)data.Length);
			writer.Write(data);
		}
	}
}
