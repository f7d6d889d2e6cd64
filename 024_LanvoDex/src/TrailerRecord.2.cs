using System.IO;

internal class TrailerRecord : RecordBase
{
	private long length;
	private BoundsRecord bounds;
	private IndexRange footer;
	private long offset;
	private short count;
	private short revision;

	public long Length() => this.length;

	public void Length(long value)
	{
		this.length = value;
	}

	internal BoundsRecord Bounds() => this.bounds;

	internal IndexRange Footer() => this.footer;

	public long Offset() => this.offset;

	public void Offset(long value)
	{
		this.offset = value;
	}

	public short Count() => this.count;

	public void Count(short value)
	{
		this.count = value;
	}

	public short Revision() => this.revision;

	public void Revision(short value)
	{
		this.revision = value;
	}

	public TrailerRecord()
	{
		this.bounds = new BoundsRecord();
		this.footer = new IndexRange();
	}

	protected override void ReadBody(BinaryReader reader)
	{
		this.Length(BinaryHelper.htg(reader));
		this.Bounds().__n5feceb66ffc86f38d952786c(reader);
		this.Footer().__n5feceb66ffc86f38d952786c(reader);
		this.Offset(BinaryHelper.htg(reader));
		this.Count(BinaryHelper.htf(reader));
		this.Revision(BinaryHelper.htf(reader));
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		BinaryHelper.htf(writer, this.Length());
		this.Bounds().__n06de973bb45531d52cdbd483(writer);
		this.Footer().__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.htf(writer, this.Offset());
		BinaryHelper.htf(writer, this.Count());
		BinaryHelper.htf(writer, this.Revision());
	}
}
