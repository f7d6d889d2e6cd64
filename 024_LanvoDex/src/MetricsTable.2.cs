using System.IO;

internal class MetricsTable : RecordBase
{
	private ushort flags;
	private ushort checksum;
	private ushort padding;
	private short ascent;
	private short descent;
	private short lineGap;

	internal ushort Flags() => this.flags;

	internal void Flags(ushort value)
	{
		this.flags = value;
	}

	internal ushort Checksum() => this.checksum;

	internal ushort Padding() => this.padding;

	internal void Padding(ushort value)
	{
		this.padding = value;
	}

	internal short Ascent() => this.ascent;

	internal void Ascent(short value)
	{
		this.ascent = value;
	}

	internal short Descent() => this.descent;

	internal void Descent(short value)
	{
		this.descent = value;
	}

	internal short LineGap() => this.lineGap;

	internal void LineGap(short value)
	{
		this.lineGap = value;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		this.Flags(reader.ReadUInt16());
		this.checksum = reader.ReadUInt16();
		reader.ReadUInt16();
		this.Padding(reader.ReadUInt16());
		reader.ReadUInt16();
		reader.ReadUInt16();
		this.Ascent(reader.ReadInt16());
		this.Descent(reader.ReadInt16());
		this.LineGap(reader.ReadInt16());
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(this.Flags());
		writer.Write(this.Checksum());
		writer.Write(((short)(1)));
		writer.Write(this.Padding());
		writer.Write(((ushort)(15)));
		writer.Write(((ushort)(0)));
		writer.Write(this.Ascent());
		writer.Write(this.Descent());
		writer.Write(this.LineGap());
	}
}
