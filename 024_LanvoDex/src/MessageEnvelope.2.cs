/*
 * Writes and reads the envelope as a 16-bit code followed by its payload, always in the same
 * order.
 */
using System.IO;

#pragma warning disable 1591

internal partial class MessageEnvelope : SerializableBase
{
	internal Payload GetBody()
	{
		return body;
	}

	protected override void Read(BinaryReader reader)
	{
		code = reader.ReadUInt16();
		body.Read(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(code);
		body.Write(writer);
	}

	public MessageEnvelope()
	{
		// Read fills this existing body in place.
		body = new Payload();
	}
}
