/*
 * Reads and writes a 36-byte blip store header, which may be followed by an embedded blip that is
 * read and written through the ic type. The blip can instead sit elsewhere in the stream at
 * DelayOffset. ReadDelayedBlip fetches it from there, and WriteDelayedBlip writes it at the
 * current position and records that offset and the returned size in the header fields. Writing the
 * record itself patches the header again once the embedded size is known.
 */
using System;
using System.IO;

using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class BlipStoreEntry : sprᯋ
{
	#region Fields

	/// <summary>
	/// This is the sum of the header fields: 1+1+16+2+4+4+4+1+1+1+1 = 36 bytes.
	/// </summary>
	internal const int HeaderSize = 36;
	internal int WinBlipType;
	internal int MacBlipType;
	internal byte[] Uid;
	internal int Tag;
	internal int Size;
	internal int ReferenceCount;
	internal uint DelayOffset;
	internal int Usage;
	internal int NameLength;
	internal int Unused2;
	internal int Unused3;
	private ic blip;
	private bool hasEmbeddedBlip;

	#endregion

	#region Constructors

	internal BlipStoreEntry()
		: base(EscherRecordType.Bse, 2)
	{
	}

	#endregion

	#region Methods internal

	/// <summary>
	/// Reads the picture stored at the delay offset.
	/// </summary>
	/// <param name="reader"></param>
	internal void ReadDelayedBlip(BinaryReader reader)
	{
		// uint.MaxValue means there is no delayed data, and entries with zero references or a zero
		// WinBlipType are skipped too. The stream position is moved here and not restored.
		if ((DelayOffset != uint.MaxValue))
		{
			if ((ReferenceCount != 0) && (WinBlipType != 0))
			{
				reader.BaseStream.Position = (long)DelayOffset;
				blip = abo.ᜀ(reader) as ic;
			}
		}
	}

	/// <summary>
	/// Requires Blip to be set, and it overwrites DelayOffset and Size.
	/// </summary>
	internal void WriteDelayedBlip(BinaryWriter writer)
	{
		DelayOffset = (uint)writer.BaseStream.Position;
		Size = blip.ᜃ(writer);
	}

	#endregion

	#region Properties internal

	internal bool HasEmbeddedBlip
	{
		get { return hasEmbeddedBlip; }
		set { hasEmbeddedBlip = value; }
	}

	internal ic Blip
	{
		get { return blip; }
		set { blip = value; }
	}

	#endregion

	#region Methods protected

	/// <summary>
	/// 
	/// </summary>
	/// <param name="reader"></param>
	protected override void ᜀ(BinaryReader reader)
	{
		// This is the end of the record: the current position plus the length reported by the
		// base. Any bytes left after the header are parsed as an embedded blip.
		int length = (int)(reader.BaseStream.Position + ᜐ().ᜄ());

		ReadHeader(reader);

		if (reader.BaseStream.Position < length)
		{
			hasEmbeddedBlip = true;
			blip = (ic)abo.ᜀ(reader);
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="writer"></param>
	protected override void ᜀ(BinaryWriter writer)
	{
		int lStartPosition = (int)writer.BaseStream.Position;
		WriteHeader(writer);

		// Size is unknown until the blip has been written. The header is written first, then
		// rewritten in place with the returned size, and the position is moved back to the end, so
		// the stream must be seekable.
		if (hasEmbeddedBlip)
		{
			Size = blip.ᜃ(writer);

			int lEndPosition = (int)writer.BaseStream.Position;
			writer.BaseStream.Position = lStartPosition;
			WriteHeader(writer);

			writer.BaseStream.Position = lEndPosition;
		}
	}

	#endregion

	#region Methods private

	/// <summary>
	/// 
	/// </summary>
	/// <param name="reader"></param>
	private void ReadHeader(BinaryReader reader)
	{
		WinBlipType = reader.ReadByte();
		MacBlipType = reader.ReadByte();
		Uid = reader.ReadBytes(16);
		Tag = reader.ReadInt16();
		Size = reader.ReadInt32();
		ReferenceCount = reader.ReadInt32();
		DelayOffset = reader.ReadUInt32();
		Usage = reader.ReadByte();
		NameLength = reader.ReadByte();
		Unused2 = reader.ReadByte();
		Unused3 = reader.ReadByte();

		// An entry with a name is rejected, and the name bytes are never read.
		if ((NameLength > 0))
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 15));
		}
	}

	/// <summary>
	/// Saves this instance.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		writer.Write((Byte)WinBlipType);
		writer.Write((Byte)MacBlipType);
		// Uid must hold exactly 16 bytes to keep the header at 36 bytes.
		writer.Write(Uid);
		writer.Write((Int16)Tag);
		writer.Write(Size);
		writer.Write(ReferenceCount);
		writer.Write(DelayOffset);
		writer.Write((Byte)Usage);
		writer.Write((Byte)NameLength);
		writer.Write((Byte)Unused2);
		writer.Write((Byte)Unused3);
	}

	#endregion
}
