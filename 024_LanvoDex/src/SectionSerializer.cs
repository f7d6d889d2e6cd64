/*
 * Moves a section through a binary stream as its header followed by its body, in one Serialize
 * call each.
 */
using System.IO;

internal class SectionSerializer : SerializerBase
{
	private SectionHeader header = new SectionHeader();

	private SectionBody body = new SectionBody();

	protected override void ReadData(BinaryReader A_0)
	{
		// Header comes before body here and in WriteData, so bytes that were written read back in
		// place.
		header.Serialize(A_0);
		body.Serialize(A_0);
	}

	protected override void WriteData(BinaryWriter A_0)
	{
		header.Serialize(A_0);
		body.Serialize(A_0);
	}
}
