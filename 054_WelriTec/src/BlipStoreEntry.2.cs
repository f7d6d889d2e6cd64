/*
 * BlipStoreEntry reads and writes a BSE record: 36 bytes of fixed fields, optionally followed by a
 * blip stored inside the record. A blip stored elsewhere in the stream is read or written through
 * DelayOffset. When an inline blip is written, its size is only known afterwards, so the fields
 * are written twice.
 */
using System;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class BlipStoreEntry : sprᯌ
{
	/// <summary>
	/// 1+1+16+2+4+4+4+1+1+1+1 bytes, the exact sequence ReadFields consumes.
	/// </summary>
	internal const int HeaderSize = 36;

	internal int BlipTypeWin32;

	internal int BlipTypeMac;

	internal byte[] Uid;

	internal int Tag;

	internal int Size;

	internal int RefCount;

	internal uint DelayOffset;

	internal int Usage;

	internal int NameLength;

	internal int Unused2;

	internal int Unused3;

	private BlipBase blip;

	private bool hasInlineBlip;

	internal BlipStoreEntry() : base(EscherRecordType.Bse, 2)
	{
	}

	internal void ReadDelayedBlip(BinaryReader reader)
	{
		// An offset of uint.MaxValue, a zero reference count or a zero Win32 type means there is
		// no delayed blip to load.
		if (DelayOffset != uint.MaxValue && RefCount != 0 && BlipTypeWin32 != 0)
		{
			reader.BaseStream.Position = DelayOffset;
			blip = abq.ᜀ(reader) as BlipBase;
		}
	}

	internal void WriteDelayedBlip(BinaryWriter writer)
	{
		// The offset is taken before the blip is written, so the fields must be written after this
		// call to carry the right DelayOffset and Size.
		DelayOffset = (uint)writer.BaseStream.Position;
		Size = blip.ᜃ(writer);
	}

	internal bool HasInlineBlip
	{
		get
		{
			return hasInlineBlip;
		}
		set
		{
			hasInlineBlip = value;
		}
	}

	internal BlipBase Blip
	{
		get
		{
			return blip;
		}
		set
		{
			blip = value;
		}
	}

	protected override void ReadPayload(BinaryReader reader)
	{
		int end = (int)(reader.BaseStream.Position + ᜐ().ᜄ());
		ReadFields(reader);
		// Any bytes left before the end of the record are treated as inline blips. If there are
		// several, only the last is kept in blip.
		while (reader.BaseStream.Position < end)
		{
			hasInlineBlip = true;
			blip = (BlipBase)abq.ᜀ(reader);
		}
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		WriteFields(writer);
		if (hasInlineBlip)
		{
			Size = blip.ᜃ(writer);
			int end = (int)writer.BaseStream.Position;
			writer.BaseStream.Position = start;
			// The first pass wrote the old Size. Seeking back rewrites the fields with the size
			// the blip just reported, then returns to the end.
			WriteFields(writer);
			writer.BaseStream.Position = end;
		}
	}

	private void ReadFields(BinaryReader reader)
	{
		BlipTypeWin32 = reader.ReadByte();
		BlipTypeMac = reader.ReadByte();
		Uid = reader.ReadBytes(16);
		Tag = reader.ReadInt16();
		Size = reader.ReadInt32();
		RefCount = reader.ReadInt32();
		DelayOffset = reader.ReadUInt32();
		Usage = reader.ReadByte();
		NameLength = reader.ReadByte();
		Unused2 = reader.ReadByte();
		Unused3 = reader.ReadByte();
		// Entries that carry a name are not supported and stop the read.
		if (NameLength > 0)
		{
			throw new InvalidOperationException("");
		}
	}

	private void WriteFields(BinaryWriter writer)
	{
		writer.Write((byte)BlipTypeWin32);
		writer.Write((byte)BlipTypeMac);
		writer.Write(Uid);
		writer.Write((short)Tag);
		writer.Write(Size);
		writer.Write(RefCount);
		writer.Write(DelayOffset);
		writer.Write((byte)Usage);
		writer.Write((byte)NameLength);
		writer.Write((byte)Unused2);
		writer.Write((byte)Unused3);
	}
}
