/// <summary>
/// Holds three integers as a 6-byte record of two unsigned and one signed 16-bit value, read and
/// written in the same order.
/// </summary>
internal class ShortTripletRecord:sprᬏ
{
	internal const int Size=6;
	internal int First;
	internal int Second;
	internal int Third;

	internal ShortTripletRecord()
	{
	}

	internal ShortTripletRecord(System.IO.BinaryReader reader)
	{
		First=reader.ReadUInt16();
		Second=reader.ReadUInt16();
		Third= reader.ReadInt16();
	}

	void sprᬏ.ᜀ(System.IO.BinaryWriter writer)
	{
		writer.Write((ushort)First);
		writer.Write((ushort)Second);
		writer.Write((short)Third);
	}
}
