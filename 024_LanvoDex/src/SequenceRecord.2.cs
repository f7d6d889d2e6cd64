/// <summary>
/// Stores a header and six long values, and moves them to and from a binary stream. Both Read and
/// Write handle the header first, then Offset, Length, Capacity, Start, End and Limit. The setters
/// store values as given, with no range checks.
/// </summary>
internal class SequenceRecord : SerializableBase
{
	private readonly Header2 header;
	private long offset;
	private long length;
	private long capacity;
	private long start;
	private long end;
	private long limit;

	internal Header2 Header => header;

	public long Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public long Length
	{
		get => length;
		set
		{
			length = value;
		}
	}

	public long Capacity
	{
		get => capacity;
		set
		{
			capacity = value;
		}
	}

	public long Start
	{
		get => start;
		set
		{
			start = value;
		}
	}

	public long End
	{
		get => end;
		set
		{
			end = value;
		}
	}

	public long Limit
	{
		get => limit;
		set
		{
			limit = value;
		}
	}

	public SequenceRecord()
	{
		// The header is created once here and never replaced, so Read and Write both act on this
		// instance.
		header = new Header2();
	}

	protected override void Read(global::System.IO.BinaryReader A_0)
	{
		Header.__n5feceb66ffc86f38d952786c(A_0);
		// Keep this order the same as in Write, or values read back land in the wrong fields.
		Offset = PrimitiveIO.hvv(A_0);
		Length = PrimitiveIO.hvv(A_0);
		Capacity = PrimitiveIO.hvv(A_0);
		Start = PrimitiveIO.hvv(A_0);
		End = PrimitiveIO.hvv(A_0);
		Limit = PrimitiveIO.hvv(A_0);
	}

	protected override void Write(global::System.IO.BinaryWriter A_0)
	{
		Header.__n06de973bb45531d52cdbd483(A_0);
		PrimitiveIO.hvu(A_0, Offset);
		PrimitiveIO.hvu(A_0, Length);
		PrimitiveIO.hvu(A_0, Capacity);
		PrimitiveIO.hvu(A_0, Start);
		PrimitiveIO.hvu(A_0, End);
		PrimitiveIO.hvu(A_0, Limit);
	}
}
