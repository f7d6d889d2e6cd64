/*
 * Stores a major and a minor version number with two data blocks, and reads or writes them as one
 * record on a stream. The stream constructor reads both numbers and then has each block read
 * itself. Save writes the same fields in the same order. The blocks are created with the record,
 * so the parameterless constructor also gives two blocks.
 */
using System;

/// <summary>
/// Version numbers with two data blocks
/// </summary>
[CLSCompliant(false)]
internal class VersionedBlockRecord
{
	#region Fields

	private int majorVersion;
	private int minorVersion;
	private FirstBlockData firstBlock = new FirstBlockData();
	private SecondBlockData secondBlock = new SecondBlockData();
	private BinaryStreamHelper streamHelper = new BinaryStreamHelper();
	#endregion

	#region Properties

	/// <summary>
	/// Major version
	/// </summary>
	internal int MajorVersion
	{
		get{ return majorVersion;}
		set{ majorVersion = value;}
	}

	/// <summary>
	/// Minor version
	/// </summary>
	internal int MinorVersion
	{
		get{ return minorVersion;}
		set{ minorVersion = value;}
	}

	/// <summary>
	/// First block
	/// </summary>
	internal FirstBlockData FirstBlock
	{
		get{ return firstBlock;}
	}

	/// <summary>
	/// Second block
	/// </summary>
	internal SecondBlockData SecondBlock
	{
		get { return secondBlock; }
	}

	#endregion

	#region Constructors

	internal VersionedBlockRecord(){}
	internal VersionedBlockRecord(System.IO.Stream stream)
	{
		// The same four-byte buffer is passed to both version reads.
		byte[] a = new byte[4];

		majorVersion = streamHelper.ReadInt32(stream, a);
		minorVersion = streamHelper.ReadInt32(stream, a);
		firstBlock.Read(stream);
		secondBlock.Read(stream);

	}
	#endregion
	#region Functions

	/// <summary>
	/// The write order matches the read order in the stream constructor, so changing one order
	/// means changing the other.
	/// </summary>
	internal void Save(System.IO.Stream stream)
	{
		streamHelper.WriteInt32(stream, majorVersion);
		streamHelper.WriteInt32(stream, minorVersion);
		firstBlock.Save(stream);
		secondBlock.Save(stream);
	}

	#endregion
}
