/*
 * Parses a border record from a reader in field order. Two extra 16-bit values are read only when
 * the SaveDxy flag is set.
 */
using System;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class BorderCode
{
	#region Properties

	internal TBCFlags Flags;
	internal ControlType Control;
	internal int Spacing;
	internal int Position;
	internal int Alignment;
	internal int Dx;
	internal int Dy;

	#endregion

	#region Constructors

	internal BorderCode(BinaryReader reader)
	{
		// The first two bytes are read and discarded.
		reader.ReadByte();
		reader.ReadByte();
		Flags = (TBCFlags)reader.ReadByte();
		Control = (ControlType)reader.ReadByte();
		Spacing = reader.ReadUInt16();
		Position = reader.ReadInt32();
		Alignment = reader.ReadByte();

		if ((Flags & TBCFlags.SaveDxy) != 0)
		{
			Dx = reader.ReadUInt16();
			Dy = reader.ReadUInt16();
		}
	}

	#endregion
}
