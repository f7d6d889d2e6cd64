/*
 * Serializes a fixed 36-byte header: two version bytes, a 16-byte identifier, a 16-bit format,
 * three 32-bit values and four option bytes (1+1+16+2+12+4 = 36, the value of StructLength). Write
 * emits the fields in the same order Read consumes them, and Read throws NotImplementedException
 * when the second option byte is above zero.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class EmbeddedObjectHeader : BinaryIoHelper
{
	public const int UidLength = 16;
	public const int StructLength = 36;

	internal int MajorVersion;
	internal int MinorVersion;
	internal byte[] Uid;
	internal int Format;
	internal int DataSize;
	internal int DataOffset;
	internal int DataCount;
	internal int Option1;
	internal int Option2;
	internal int Option3;
	internal int Option4;

	public void Read(Stream stream)
	{
		MajorVersion = stream.ReadByte();
		MinorVersion = stream.ReadByte();
		Uid = this.ReadBytes(stream, UidLength);
		Format = BinaryIoHelper.ReadInt16(stream);
		DataSize = BinaryIoHelper.ReadInt32(stream);
		DataOffset = BinaryIoHelper.ReadInt32(stream);
		DataCount = BinaryIoHelper.ReadInt32(stream);
		Option1 = stream.ReadByte();
		Option2 = stream.ReadByte();
		Option3 = stream.ReadByte();
		Option4 = stream.ReadByte();

		if (Option2 > 0)
		{
			throw new NotImplementedException();
		}
	}

	public void Write(Stream stream)
	{
		stream.WriteByte((byte)MajorVersion);
		stream.WriteByte((byte)MinorVersion);
		// Exactly UidLength bytes are written, so Uid must hold at least 16 entries.
		stream.Write(Uid, 0, UidLength);
		BinaryIoHelper.WriteInt16(stream, (short)Format);
		BinaryIoHelper.WriteInt32(stream, DataSize);
		BinaryIoHelper.WriteInt32(stream, DataOffset);
		BinaryIoHelper.WriteInt32(stream, DataCount);
		stream.WriteByte((byte)Option1);
		stream.WriteByte((byte)Option2);
		stream.WriteByte((byte)Option3);
		stream.WriteByte((byte)Option4);
	}

	public EmbeddedObjectHeader Clone()
	{
		EmbeddedObjectHeader header = (EmbeddedObjectHeader)this.MemberwiseClone();
		// MemberwiseClone shares the Uid array with the source, so it is replaced by a fresh copy;
		// without this, editing one header's Uid would change the other's.
		header.Uid = new byte[Uid.Length];
		Uid.CopyTo(header.Uid, 0);
		return header;
	}

	public EmbeddedObjectHeader()
	{
	}
}
