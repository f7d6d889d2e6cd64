/*
 * TabDescriptor decodes one toolbar control entry from a binary stream in a fixed order. It reads
 * 11 bytes, or 15 when the SaveDxy flag is set.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class TabDescriptor
{
	internal TBCFlags Flags;

	internal ControlType Control;

	internal int Spacing;

	internal int Position;

	internal int Leader;

	internal int Dx;

	internal int Dy;

	internal TabDescriptor(BinaryReader reader)
	{
		// The first two bytes are read and discarded.
		reader.ReadByte();
		reader.ReadByte();
		Flags = (TBCFlags)reader.ReadByte();
		Control = (ControlType)reader.ReadByte();
		Spacing = reader.ReadUInt16();
		Position = reader.ReadInt32();
		Leader = reader.ReadByte();
		// Dx and Dy stay 0 unless the flags say they were saved.
		if ((Flags & TBCFlags.SaveDxy) != 0)
		{
			Dx = reader.ReadUInt16();
			Dy = reader.ReadUInt16();
		}
	}
}
