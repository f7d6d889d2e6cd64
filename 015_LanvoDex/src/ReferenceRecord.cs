/// <summary>
/// Serializes an EntryReference followed by a 64-bit offset. On read, it first checks that the
/// stream holds the header CreateDefault describes: type 61460, version and instance 0, length 8.
/// </summary>
internal class ReferenceRecord : BinaryRecord
{
	private EntryReference target = new EntryReference();
	private long offset;
	public ReferenceRecord()
	{
	}
	public EntryReference Target
	{
		get { return this.target; }
		set { this.target = value; }
	}
	public long Offset
	{
		get { return this.offset; }
		set { this.offset = value; }
	}
	public static RecordHeader CreateDefault()
	{
		return new RecordHeader
		{
			Version = 0,
			Instance = 0,
			Type = 61460,
			Length = 8L
		};
	}
	protected override void Read(System.IO.BinaryReader reader)
	{
		int index = 17;
		// Any other header throws before the target is read.
		if (!RecordHeader.Matches(CreateDefault(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("⹅ᥒѐǖ䒘禚ᕜ䜞㸠㰢妤㸦㌨Ἢ᤬献䠰拲✴㠶崸Ꝛᴼ✾", index));
		}
		this.Target.Load(reader);
		this.Offset = BinaryHelper.ReadInt64(reader);
	}
	protected override void Write(System.IO.BinaryWriter writer)
	{
		// Write always sets Offset to 8, the default header's length, before saving.
		this.Offset = CreateDefault().Length;
		this.Target.Save(writer);
		BinaryHelper.Write(writer, this.Offset);
	}
}
