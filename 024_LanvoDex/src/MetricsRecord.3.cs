/// <summary>
/// Reads and writes nine 16-bit fields in a fixed order. Width, height, flags, ascent, descent and
/// leading are stored; the third, fifth and sixth slots are discarded on read and always written as
/// the constants 1, 15 and 0. Both methods must keep the same order.
/// </summary>
internal class MetricsRecord : Node
{
	internal ushort Width { get; set; }

	internal ushort Height { get; private set; }

	internal ushort Flags { get; set; }

	internal short Ascent { get; set; }

	internal short Descent { get; set; }

	internal short Leading { get; set; }

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		Width = reader.ReadUInt16();
		Height = reader.ReadUInt16();
		reader.ReadUInt16();
		Flags = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		Ascent = reader.ReadInt16();
		Descent = reader.ReadInt16();
		Leading = reader.ReadInt16();
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		writer.Write(Width);
		writer.Write(Height);
		writer.Write((short)1);
		writer.Write(Flags);
		writer.Write((ushort)15);
		writer.Write((ushort)0);
		writer.Write(Ascent);
		writer.Write(Descent);
		writer.Write(Leading);
	}

	public MetricsRecord()
	{
	}
}
