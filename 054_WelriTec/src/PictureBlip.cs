/*
 * Reads and writes a blip store entry: a fixed header of type bytes, a 16-byte uid, tag, size,
 * reference count, delay offset and four trailing bytes, optionally followed by an embedded
 * picture record. When the picture lives elsewhere in the stream, SeekAndLoadData jumps to the
 * header's delay offset and reads it from there. SaveDataOffset records where a picture is being
 * written and stores the value fqn returns as size. WriteContent writes the header before the
 * picture and rewrites it once size is known.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class PictureBlip : OfficeRecord
{
	private int winBlipType;
	private int macBlipType;
	private byte[] uid;
	private int tag;
	private int size;
	private int refCount;
	private uint delayOffset;
	private int usage;
	private int nameLength;
	private int unused2;
	private int unused3;
	private PictureData picture;
	private bool hasData;

	internal PictureBlip()
		: base(ObjectKind.BlipStoreEntry, 2)
	{
	}

	internal void SeekAndLoadData(BinaryReader reader)
	{
		// Loads only when the offset is not uint.MaxValue, the reference count is non-zero and the
		// Windows blip type is non-zero; otherwise picture keeps its current value.
		if (delayOffset != uint.MaxValue && refCount != 0 && winBlipType != 0)
		{
			reader.BaseStream.Position = delayOffset;
			picture = RecordReader.adut(reader) as PictureData;
		}
	}

	internal void SaveDataOffset(BinaryWriter writer)
	{
		// The position is taken before fqn writes anything, so the offset points at the start of
		// the picture record.
		delayOffset = (uint)writer.BaseStream.Position;
		size = picture.fqn(writer);
	}

	[SpecialName]
	internal bool HasData()
	{
		return hasData;
	}

	[SpecialName]
	internal void HasData(bool value)
	{
		hasData = value;
	}

	[SpecialName]
	internal PictureData Picture()
	{
		return picture;
	}

	[SpecialName]
	internal void Picture(PictureData value)
	{
		picture = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// The end of this record's content is the current position plus the length from
		// fqp().tky(), so picture records are read only up to that end.
		long num = reader.BaseStream.Position + fqp().tky();
		ReadHeader(reader);
		while (reader.BaseStream.Position < num)
		{
			// hasData becomes true only if at least one picture record follows the header; with
			// several, the last one read wins.
			hasData = true;
			picture = (PictureData)RecordReader.adut(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		long position = writer.BaseStream.Position;
		WriteHeader(writer);
		if (hasData)
		{
			size = picture.fqn(writer);
			long position2 = writer.BaseStream.Position;
			// The header, 36 bytes, was written with the old size. For example, header at 100 and
			// picture ending at 536: seek to 100, rewrite the header with the new size, then
			// return to 536.
			writer.BaseStream.Position = position;
			WriteHeader(writer);
			writer.BaseStream.Position = position2;
		}
	}

	private void ReadHeader(BinaryReader reader)
	{
		winBlipType = reader.ReadByte();
		macBlipType = reader.ReadByte();
		uid = reader.ReadBytes(16);
		tag = reader.ReadInt16();
		size = reader.ReadInt32();
		refCount = reader.ReadInt32();
		delayOffset = reader.ReadUInt32();
		usage = reader.ReadByte();
		nameLength = reader.ReadByte();
		unused2 = reader.ReadByte();
		unused3 = reader.ReadByte();
		if (nameLength > 0)
		{
			// The whole header has been consumed before this throws.
			throw new InvalidOperationException("BLIP name not supported.");
		}
	}

	private void WriteHeader(BinaryWriter writer)
	{
		writer.Write((byte)winBlipType);
		writer.Write((byte)macBlipType);
		writer.Write(uid);
		writer.Write((short)tag);
		writer.Write(size);
		writer.Write(refCount);
		writer.Write(delayOffset);
		writer.Write((byte)usage);
		writer.Write((byte)nameLength);
		writer.Write((byte)unused2);
		writer.Write((byte)unused3);
	}
}
