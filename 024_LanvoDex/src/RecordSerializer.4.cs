/// <summary>
/// Reads and writes a record body as a 16-bit count followed by the payload, and hands the count to
/// the payload before reading it.
/// </summary>
internal class RecordSerializer : RecordBase
{
	public RecordPayload GetPayload()
	{
		return this.m_user;
	}
	public void SetPayload(RecordPayload payload)
	{
		this.m_user = payload;
	}
	protected override void ReadBody(System.IO.BinaryReader reader)
	{
		this.m_total = reader.ReadUInt16();
		this.m_user.SetCount(this.m_total);
		this.m_user.Read(reader);
	}
	protected override void WriteBody(System.IO.BinaryWriter writer)
	{
		// Written as two bytes so that ReadBody's ReadUInt16 reads the count back.
		writer.Write((ushort)this.m_total);
		this.m_user.Write(writer);
	}
	public RecordSerializer()
	{
		this.m_user = new RecordPayload();
	}
}
