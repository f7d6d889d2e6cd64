internal partial class IdentifiedRecord : RecordBase
{
	public RecordPayload Payload
	{
		get
		{
			return ltk;
		}
		set
		{
			ltk = value;
		}
	}

	protected override void Deserialize(System.IO.BinaryReader reader)
	{
		// Read ltj first, matching the order Serialize writes it, and pass it to ltk before ltk
		// reads its own bytes.
		ltj = reader.ReadUInt16();
		ltk.aayd(ltj);
		ltk.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Serialize(System.IO.BinaryWriter writer)
	{
		// Same order Deserialize expects.
		writer.Write(ltj);
		ltk.__n353767b239099863e13ca954(writer);
	}

	public IdentifiedRecord()
	{
		ltk = new RecordPayload();
	}
}
