/*
 * Reads and writes the fixed 76-byte header at the start of a compound binary file. The reading
 * constructor consumes fields in on-disk order, checks the eight-byte signature and rejects major
 * versions above 3, then keeps the sector geometry, counts and starting sector numbers. Write
 * emits the same layout field for field, so a header read and then written comes out the same size
 * and order. Reserved fields are skipped on read and written back as zeros.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class CompoundFileHeader
{
	internal CompoundFileHeader()
	{
		// Defaults for a new file: version 3, sector shift 9 (1 << 9 = 512-byte sectors), mini
		// sector shift 6 (64 bytes) and a 4096-byte mini stream cutoff.
		this.MinorVersion = 33;
		this.MajorVersion = 3;
		this.SectorShift = 9;
		this.MiniSectorShift = 6;
		this.MiniStreamCutoff = 4096U;
	}

	internal CompoundFileHeader(BinaryReader reader)
	{
		// The reader must be positioned at the very start of the header, because each field is
		// taken strictly in sequence.
		long num = reader.ReadInt64();
		if (num != -2226271756974174256L)
		{
			throw new InvalidOperationException(PdfNamedAction.b("ñnkp\u007f%abdYxace}cw\u0081\u0086}v\u0081\u0002ZŠxs{t\u0081\u0085ސ\u0006\u0086q\u0088\u008b\u0006~y\u008d", 14));
		}
		// Skips the 16-byte class id.
		reader.ReadBytes(16);
		this.MinorVersion = reader.ReadUInt16();
		this.MajorVersion = reader.ReadUInt16();
		if (this.MajorVersion <= 3)
		{
			// Skips the ushort that Write emits as 65534; its value is not checked.
			reader.ReadUInt16();
			this.SectorShift = reader.ReadUInt16();
			this.MiniSectorShift = reader.ReadUInt16();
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
			return;
		}
		throw new NotSupportedException(PdfNamedAction.b("ñnkp\u007f%}uu]vu\u007f}|vAsu\u0080\u0080xq|\u0080\\Š||~pƔu{\u0080\u0080v\u0087\u008592\u0094\u008c\u0097\\u008t͒\u008a\u0095\u0094𩀘\u009c\u009d\u009e!ɩ\u008a\u00c7Ǘɘ\u009c\u009d\u0098 ɟ\u00ad", 14));
	}

	internal int MiniFatSize()
	{
		// Uses a fixed 512 bytes per sector rather than SectorShift, so 3 mini FAT sectors give
		// 1536.
		return this.MiniFatSectorCount * 512;
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(-2226271756974174256L);
		writer.Write(new byte[16]);
		writer.Write(this.MinorVersion);
		writer.Write(this.MajorVersion);
		// Written as a fixed value instead of any stored field.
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

	internal bool IsLargeStream(long length)
	{
		// The comparison is inclusive: with the default cutoff, 4096 bytes counts as large and
		// 4095 does not.
		return length >= (long)((ulong)this.MiniStreamCutoff);
	}

	internal int DifatSectorCount;

	internal int DirectorySectorCount;

	internal int FatSectorCount;

	internal int MiniFatSectorCount;

	internal ushort MajorVersion;

	internal uint MiniStreamCutoff;

	internal ushort MiniSectorShift;

	internal ushort MinorVersion;

	internal uint FirstDifatSector;

	internal uint FirstDirectorySector;

	internal uint FirstMiniFatSector;

	internal ushort SectorShift;

	private const int MaxMajorVersion = 3;

	private const long Signature = -2226271756974174256L;

	private const int ClsidLength = 16;

	internal const int MarkerPrimary = 109;

	internal const int MarkerSecondary = 76;
}
