/*
 * Stores a 16-bit tag followed by a section, padded so the section takes an even number of bytes.
 */
using System.IO;

internal class TaggedRecord2 : SerializableBase
{
	private ushort tag = 0;

	private SerializableSection section = new SerializableSection();

	protected override void SerializeBody(BinaryReader A_0)
	{
		tag = A_0.ReadUInt16();
		long position = A_0.BaseStream.Position;
		section.Read(A_0);
		// Counts from after the tag, so a 5-byte section gets one padding byte in both read and
		// write.
		while ((A_0.BaseStream.Position - position) % 2 != 0)
		{
			A_0.ReadByte();
		}
	}

	protected override void SerializeBody(BinaryWriter A_0)
	{
		A_0.Write(tag);
		long position = A_0.BaseStream.Position;
		section.Write(A_0);
		while ((A_0.BaseStream.Position - position) % 2 != 0)
		{
			A_0.Write((byte)0);
		}
	}
}
