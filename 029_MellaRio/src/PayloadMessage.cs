/// <summary>
/// A packet with tag 144 that, after the base fields, writes a 0x0200 marker, a 16-bit length and
/// the payload bytes, but only when a payload is set.
/// </summary>
internal class PayloadMessage : PacketBase
{
	internal PayloadMessage()
	{
		Tag(144);
	}

	private byte[] payload;
	internal byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		base.WriteTo(writer);

		if(payload != null)
		{
			writer.WriteInt16(0x0200);

			writer.Write((short) payload.Length);

			writer.Write(payload);
		} 
	}
}
