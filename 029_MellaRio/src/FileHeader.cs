/*
 * Reads, holds and writes the fixed header of a sector-based container. It covers the version, the
 * sector sizes as powers of two, and the counts and first sectors of the directory, the allocation
 * table, the mini allocation table and the extra table chain. The reading constructor rejects a
 * wrong leading signature or a major version above 3 and discards the reserved fields. Write puts
 * back the same sequence, with zeros in the reserved slots.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class FileHeader
{
	internal const int TypeCodeA = 109;

	internal const int TypeCodeB = 76;

	private const int MaxMajorVersion = 3;

	internal const long Signature = -2226271756974174256L;

	private const int ClsidLength = 16;

	internal ushort MinorVersion;

	internal ushort MajorVersion;

	internal ushort SectorShift;

	internal ushort MiniSectorShift;

	internal int DirectorySectorCount;

	internal int FatSectorCount;

	internal uint FirstDirectorySector;

	internal uint MiniStreamCutoff;

	internal uint FirstMiniFatSector;

	internal int MiniFatSectorCount;

	internal uint FirstDifatSector;

	internal int DifatSectorCount;

	internal FileHeader()
	{
		// A new header uses version 3 with shifts 9 and 6, that is 512-byte sectors and 64-byte
		// mini sectors.
		this.MinorVersion = 33;
		this.MajorVersion = 3;
		this.SectorShift = 9;
		this.MiniSectorShift = 6;
		this.MiniStreamCutoff = 4096u;
	}

	internal FileHeader(BinaryReader reader)
	{
		long signature = reader.ReadInt64();
		if (signature != Signature)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
		}
		reader.ReadBytes(ClsidLength);
		this.MinorVersion = reader.ReadUInt16();
		this.MajorVersion = reader.ReadUInt16();
		if (this.MajorVersion > MaxMajorVersion)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 7));
		}
		// Skips the two-byte field between the version and the sector shift; Write emits 65534
		// there.
		reader.ReadUInt16();
		this.SectorShift = reader.ReadUInt16();
		this.MiniSectorShift = reader.ReadUInt16();
		// These two reads skip six reserved bytes, which Write matches with a short zero and an
		// int zero.
		reader.ReadUInt16();
		reader.ReadUInt32();
		this.DirectorySectorCount = reader.ReadInt32();
		this.FatSectorCount = reader.ReadInt32();
		this.FirstDirectorySector = reader.ReadUInt32();
		reader.ReadUInt32();
		this.MiniStreamCutoff = reader.ReadUInt32();
		this.FirstMiniFatSector = reader.ReadUInt32();
		this.MiniFatSectorCount = reader.ReadInt32();
		this.FirstDifatSector = reader.ReadUInt32();
		this.DifatSectorCount = reader.ReadInt32();
	}

	internal int MiniFatByteLength
	{
		get
		{
			// Assumes 512-byte sectors whatever SectorShift holds, so 3 mini table sectors give
			// 1536 bytes.
			return this.MiniFatSectorCount * 512;
		}
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(Signature);
		writer.Write(new byte[ClsidLength]);
		writer.Write(this.MinorVersion);
		writer.Write(this.MajorVersion);
		writer.Write((ushort)65534);
		writer.Write(this.SectorShift);
		writer.Write(this.MiniSectorShift);
		writer.Write((short)0);
		writer.Write(0);
		writer.Write(this.DirectorySectorCount);
		writer.Write(this.FatSectorCount);
		writer.Write(this.FirstDirectorySector);
		writer.Write(0);
		writer.Write(this.MiniStreamCutoff);
		writer.Write(this.FirstMiniFatSector);
		writer.Write(this.MiniFatSectorCount);
		writer.Write(this.FirstDifatSector);
		writer.Write(this.DifatSectorCount);
	}

	internal bool IsMiniStream(long length)
	{
		return length >= this.MiniStreamCutoff;
	}
}
