/*
 * Serializes a small header as nine consecutive 16-bit fields through BinaryReader and
 * BinaryWriter, which use little-endian order, so the record is always 18 bytes long. ReadContent
 * and WriteContent must keep the same field order, and three of the positions hold values that the
 * class does not keep.
 */
using System.IO;

internal class FontHeader : spr័
{
	#region VersionMajor.

	private ushort NVersionMajor;

	internal ushort VersionMajor
	{
		get
		{
			return this.NVersionMajor;
		}
		set
		{
			this.NVersionMajor = value;
		}
	}

	#endregion
	#region VersionMinor.

	/// <summary>
	/// Has no setter; only ReadContent fills it, by assigning the backing field directly.
	/// </summary>
	private ushort NVersionMinor;

	internal ushort VersionMinor
	{
		get
		{
			return this.NVersionMinor;
		}
	}

	#endregion
	#region MaxRecords.

	private ushort NMaxRecords;

	internal ushort MaxRecords
	{
		get
		{
			return this.NMaxRecords;
		}
		set
		{
			this.NMaxRecords = value;
		}
	}

	#endregion
	#region Ascent.

	private short NAscent;

	internal short Ascent
	{
		get
		{
			return this.NAscent;
		}
		set
		{
			this.NAscent = value;
		}
	}

	#endregion
	#region Descent.

	private short NDescent;

	internal short Descent
	{
		get
		{
			return this.NDescent;
		}
		set
		{
			this.NDescent = value;
		}
	}

	#endregion
	#region LineGap.

	private short NLineGap;

	internal short LineGap
	{
		get
		{
			return this.NLineGap;
		}
		set
		{
			this.NLineGap = value;
		}
	}

	#endregion

	protected override void ReadContent(BinaryReader binaryReader)
	{
		this.VersionMajor = binaryReader.ReadUInt16();
		this.NVersionMinor = binaryReader.ReadUInt16();
		// The third field is read and dropped; WriteContent always emits 1 in its place, so a
		// value read from a stream is not preserved.
		binaryReader.ReadUInt16();
		this.MaxRecords = binaryReader.ReadUInt16();
		binaryReader.ReadUInt16();
		binaryReader.ReadUInt16();
		this.Ascent = binaryReader.ReadInt16();
		this.Descent = binaryReader.ReadInt16();
		this.LineGap = binaryReader.ReadInt16();
	}

	protected override void WriteContent(BinaryWriter binaryWriter)
	{
		binaryWriter.Write(this.VersionMajor);
		binaryWriter.Write(this.VersionMinor);
		binaryWriter.Write((short)1);
		binaryWriter.Write(this.MaxRecords);
		// The fifth and sixth fields are written as the constants 15 and 0, at the two positions
		// ReadContent skips.
		binaryWriter.Write((ushort)15);
		binaryWriter.Write((ushort)0);
		binaryWriter.Write(this.Ascent);
		binaryWriter.Write(this.Descent);
		binaryWriter.Write(this.LineGap);
	}
}
