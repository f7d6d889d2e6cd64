/*
 * Reads, holds and writes the fixed header of a structured storage file. The reading constructor
 * checks the signature, accepts only major versions 3 and 4, and sets the shared BlockMath block
 * size to match, so later size calculations follow the last header read. Write emits the fields in
 * the same order the reader consumes them and fills the skipped slots with fixed values.
 */
using System;

internal partial class CompoundFileHeader
{
	internal const int ReservedSizeA = 109;

	internal const int ReservedSizeB = 76;

	private const int DefaultMajorVersion = 3;

	private const ulong Signature = 16220472316735377360uL;

	private const int ClassIdSize = 16;

	internal ushort minorVersion;

	internal ushort majorVersion;

	internal ushort sectorShift;

	internal ushort miniSectorShift;

	internal int directorySectorCount;

	internal int fatSectorCount;

	internal uint firstDirectorySector;

	internal uint miniStreamCutoff;

	internal uint firstMiniFatSector;

	internal int miniFatSectorCount;

	internal uint firstDifatSector;

	internal int difatSectorCount;

	/// <summary>
	/// The defaults describe a version 3 file: a sector shift of 9 gives 1&lt;&lt;9 = 512-byte
	/// sectors, and a mini shift of 6 gives 64-byte mini sectors.
	/// </summary>
	internal CompoundFileHeader()
	{
		minorVersion = 33;
		majorVersion = 3;
		sectorShift = 9;
		miniSectorShift = 6;
		miniStreamCutoff = 4096u;
	}

	internal CompoundFileHeader(System.IO.BinaryReader reader)
	{
		ulong signature = reader.ReadUInt64();
		if (signature != 16220472316735377360u)
		{
			throw new InvalidOperationException("Invalid structured storage file.");
		}
		// Skips the 16-byte class id, which Write puts back as zeros.
		reader.ReadBytes(16);
		minorVersion = reader.ReadUInt16();
		majorVersion = reader.ReadUInt16();
		if (majorVersion == 4)
		{
			BlockMath.SetBlockSize(BlockMath.BlockSizeKind.Large);
		}
		else
		{
			if (majorVersion != 3)
			{
				throw new NotSupportedException("This structured storage version is not supported.");
			}
			BlockMath.SetBlockSize(BlockMath.BlockSizeKind.Small);
		}
		// This value and the reserved fields below are read only to move the reader past them.
		reader.ReadUInt16();
		sectorShift = reader.ReadUInt16();
		miniSectorShift = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt32();
		directorySectorCount = reader.ReadInt32();
		fatSectorCount = reader.ReadInt32();
		firstDirectorySector = reader.ReadUInt32();
		reader.ReadUInt32();
		miniStreamCutoff = reader.ReadUInt32();
		firstMiniFatSector = reader.ReadUInt32();
		miniFatSectorCount = reader.ReadInt32();
		firstDifatSector = reader.ReadUInt32();
		difatSectorCount = reader.ReadInt32();
	}

	internal void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(16220472316735377360uL);
		writer.Write(new byte[16]);
		writer.Write(minorVersion);
		writer.Write(majorVersion);
		writer.Write((ushort)65534);
		writer.Write(sectorShift);
		writer.Write(miniSectorShift);
		writer.Write((short)0);
		writer.Write(0);
		writer.Write(directorySectorCount);
		writer.Write(fatSectorCount);
		writer.Write(firstDirectorySector);
		writer.Write(0);
		writer.Write(miniStreamCutoff);
		writer.Write(firstMiniFatSector);
		writer.Write(miniFatSectorCount);
		writer.Write(firstDifatSector);
		writer.Write(difatSectorCount);
	}

	/// <summary>
	/// With the default cutoff of 4096, a 4096-byte stream counts as large and a 4095-byte one does
	/// not.
	/// </summary>
	internal bool IsLargeStream(long length)
	{
		return length >= miniStreamCutoff;
	}

	internal int MiniFatByteLength()
	{
		// Uses the static BlockMath size rather than sectorShift, so the result follows whatever
		// block size was last set.
		return miniFatSectorCount * BlockMath.BlockSize;
	}
}
