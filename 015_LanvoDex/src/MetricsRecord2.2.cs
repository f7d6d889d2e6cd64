/// <summary>
/// Binary record made of a drawing header followed by six 64-bit values, Minimum through Length,
/// which Read and Write handle in one fixed order.
/// </summary>
internal class MetricsRecord2 : RecordBase
{
	private readonly DrawingRecordHeader header;

	internal DrawingRecordHeader Header
	{
		get { return header; }
	}

	public long Minimum { get; set; }

	public long Maximum { get; set; }

	public long Step { get; set; }

	public long Total { get; set; }

	public long Position { get; set; }

	public long Length { get; set; }

	public MetricsRecord2()
	{
		// The header is created once and filled in place by Read, so it is never null.
		header = new DrawingRecordHeader();
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		Header.Read(reader);
		// The field order here must match Write exactly, or records written earlier will be
		// misread.
		Minimum = BinaryHelper.ReadInt64(reader);
		Maximum = BinaryHelper.ReadInt64(reader);
		Step = BinaryHelper.ReadInt64(reader);
		Total = BinaryHelper.ReadInt64(reader);
		Position = BinaryHelper.ReadInt64(reader);
		Length = BinaryHelper.ReadInt64(reader);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		Header.Write(writer);
		BinaryHelper.WriteInt64(writer, Minimum);
		BinaryHelper.WriteInt64(writer, Maximum);
		BinaryHelper.WriteInt64(writer, Step);
		BinaryHelper.WriteInt64(writer, Total);
		BinaryHelper.WriteInt64(writer, Position);
		BinaryHelper.WriteInt64(writer, Length);
	}
}
