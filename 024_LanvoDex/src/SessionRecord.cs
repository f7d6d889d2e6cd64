/// <summary>
/// Reads and writes a binary record made of a header followed by six long values, each passed
/// through ByteConverter's UInt32 helpers. ReadFields and WriteFields use the same order, header
/// first, then Offset, Length, Position, Capacity, Limit and Total, so a written record reads back
/// field for field.
/// </summary>
internal class SessionRecord : BinaryRecord
{
	private RecordHeader2 header;
	private long offset;
	private long length;
	private long position;
	private long capacity;
	private long limit;
	private long total;
	internal RecordHeader2 Header
	{
		get { return header; }
	}
	public long Offset
	{
		get { return offset; }
		set { offset = value; }
	}
	public long Length
	{
		get { return length; }
		set { length = value; }
	}
	public long Position
	{
		get { return position; }
		set { position = value; }
	}
	public long Capacity
	{
		get { return capacity; }
		set { capacity = value; }
	}
	public long Limit
	{
		get { return limit; }
		set { limit = value; }
	}
	public long Total
	{
		get { return total; }
		set { total = value; }
	}
	public SessionRecord()
	{
		// Created here because Header has no setter and ReadFields fills it in place.
		header = new RecordHeader2();
	}
	protected override void ReadFields(System.IO.BinaryReader A_0)
	{
		Header.Read(A_0);
		Offset = ByteConverter.ReadUInt32(A_0);
		Length = ByteConverter.ReadUInt32(A_0);
		Position = ByteConverter.ReadUInt32(A_0);
		Capacity = ByteConverter.ReadUInt32(A_0);
		Limit = ByteConverter.ReadUInt32(A_0);
		Total = ByteConverter.ReadUInt32(A_0);
	}
	protected override void WriteFields(System.IO.BinaryWriter A_0)
	{
		// This sequence must stay in step with ReadFields, or later fields are read from the wrong
		// bytes.
		Header.Write(A_0);
		ByteConverter.WriteUInt32(A_0, Offset);
		ByteConverter.WriteUInt32(A_0, Length);
		ByteConverter.WriteUInt32(A_0, Position);
		ByteConverter.WriteUInt32(A_0, Capacity);
		ByteConverter.WriteUInt32(A_0, Limit);
		ByteConverter.WriteUInt32(A_0, Total);
	}
}
