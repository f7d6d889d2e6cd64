/*
 * Reads and writes a fixed 76-byte binary header. The reading constructor takes fields in the same
 * order that Write emits them, so a header written by Write can be read back. Reserved and padding
 * slots are skipped on read and written as constants. The parameterless constructor fills defaults
 * for a new header and leaves the section and block counts at zero. ByteSize and ReachesOffset
 * derive a byte size and a limit test from the loaded fields.
 */
using System;
using System.IO;

internal class CompoundFileHeader
{
	internal const int HeaderTypeId = 109;

	internal const int HeaderSubtypeId = 76;

	private const int MaxVersion = 3;

	private const long Signature = -2226271756974174256L;

	private const int ReservedSize = 16;

	internal int LastSection;

	internal int FirstSection;

	internal int SectionCount;

	internal int BlockCount;

	internal ushort Version;

	internal uint Limit;

	internal ushort Flags;

	internal ushort HeaderSize;

	internal uint Offset;

	internal uint Length;

	internal uint Capacity;

	internal ushort Mode;

	/// <summary>
	/// These are defaults for a new header. Version 3 equals MaxVersion, so a header written from
	/// these defaults passes the version check when it is read back.
	/// </summary>
	internal CompoundFileHeader()
	{
		this.HeaderSize = 33;
		this.Version = 3;
		this.Mode = 9;
		this.Flags = 6;
		this.Limit = 4096;
	}

	/// <summary>
	/// The reader must be positioned at the start of the header. The signature is checked first, so
	/// a wrong file fails before any other field is read. The version check runs only after
	/// HeaderSize and Version have been read, and it rejects anything above 3.
	/// </summary>
	internal CompoundFileHeader(BinaryReader reader)
	{
		long signature = reader.ReadInt64();
		if (signature != Signature)
		{
			throw new InvalidOperationException(new UserDefinedSource.ᜄ.ᜀ(15537).ToString());
		}
		// Sixteen reserved bytes are read and discarded; Write emits zeros here.
		reader.ReadBytes(ReservedSize);
		this.HeaderSize = reader.ReadUInt16();
		this.Version = reader.ReadUInt16();
		if (this.Version > MaxVersion)
		{
			throw new NotSupportedException(new UserDefinedSource.ᜄ.ᜀ(9781).ToString());
		}
		// This 2-byte slot is discarded; Write puts 65534 here.
		reader.ReadUInt16();
		this.Mode = reader.ReadUInt16();
		this.Flags = reader.ReadUInt16();
		// Two padding slots of 2 and then 4 bytes, which Write fills with zeros.
		reader.ReadUInt16();
		reader.ReadUInt32();
		this.FirstSection = reader.ReadInt32();
		this.SectionCount = reader.ReadInt32();
		this.Length = reader.ReadUInt32();
		// This 4-byte slot is discarded and is written back as zero.
		reader.ReadUInt32();
		this.Limit = reader.ReadUInt32();
		this.Capacity = reader.ReadUInt32();
		this.BlockCount = reader.ReadInt32();
		this.Offset = reader.ReadUInt32();
		this.LastSection = reader.ReadInt32();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ByteSize()
	{
		return this.BlockCount * 512;
	}

	/// <summary>
	/// Field order and widths must stay in step with the reading constructor. The literals are
	/// typed so that each padding slot keeps its width: (ushort) and (short) write 2 bytes, and a
	/// plain 0 writes 4.
	/// </summary>
	internal void Write(BinaryWriter writer)
	{
		writer.Write(Signature);
		writer.Write(new byte[ReservedSize]);
		writer.Write(this.HeaderSize);
		writer.Write(this.Version);
		writer.Write((ushort)65534);
		writer.Write(this.Mode);
		writer.Write(this.Flags);
		writer.Write((short)0);
		writer.Write(0);
		writer.Write(this.FirstSection);
		writer.Write(this.SectionCount);
		writer.Write(this.Length);
		writer.Write(0);
		writer.Write(this.Limit);
		writer.Write(this.Capacity);
		writer.Write(this.BlockCount);
		writer.Write(this.Offset);
		writer.Write(this.LastSection);
	}

	/// <summary>
	/// True when the offset is at or past Limit; with the default Limit of 4096, offset 4095 gives
	/// false and 4096 gives true.
	/// </summary>
	internal bool ReachesOffset(long offset)
	{
		return offset >= (long)this.Limit;
	}
}
