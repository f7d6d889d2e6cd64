/*
 * Holds a raw byte array whose read length comes from the record header and is written back
 * unchanged.
 */
using System.IO;

internal partial class BinaryPayload : SerializableRecord
{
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

	protected override void ReadPayload(BinaryReader reader)
	{
		payload = reader.ReadBytes(GetHeader().thb());
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		writer.Write(payload);
	}
}
