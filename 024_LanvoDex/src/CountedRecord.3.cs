partial class CountedRecord : RecordBase
{
	internal PayloadRecord Payload()
	{
		return payload;
	}
	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		// Count is read as an unsigned 16-bit value before the payload, and WriteFields keeps the
		// same order.
		this.count=reader.ReadUInt16();
		payload.Process(reader);
	}
	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		writer.Write(this.count);
		payload.Process(writer);
	}
	public CountedRecord()
	{
		this.payload=new PayloadRecord();
	}
}
