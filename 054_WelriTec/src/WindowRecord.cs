/*
 * Reads and writes a 24-byte binary record. Only its two 16-bit values are kept; WriteHeader fills
 * the other positions with fixed bytes and zeros.
 */
using System;

using System.IO;



internal class WindowRecord

{

	#region Field



	internal int PrimaryValue;

	internal int SecondaryValue;



	#endregion



	#region Contructor

	internal WindowRecord()

	{ }



	/// <summary>
	/// Reads 2 bytes, three UInt16 and four Int32, the same layout WriteHeader emits, and keeps
	/// only the first two UInt16.
	/// </summary>
	internal WindowRecord(BinaryReader reader)

	{

		reader.ReadByte();

		reader.ReadByte();

		PrimaryValue = reader.ReadUInt16();

		SecondaryValue = reader.ReadUInt16();

		reader.ReadUInt16();

		reader.ReadInt32();

		reader.ReadInt32();

		reader.ReadInt32();

		reader.ReadInt32();

	}

	#endregion



	#region Public method

	internal void WriteHeader(BinaryWriter writer)

	{

		writer.Write((byte)0x56);

		writer.Write((byte)0x00);

		// Values above 65535 are truncated by the cast.
		writer.Write((UInt16)PrimaryValue);

		writer.Write((UInt16)SecondaryValue);

		writer.Write((UInt16)0xFFFF);

		writer.Write(0);

		writer.Write(0);

		writer.Write(0);

		writer.Write(0);

	}

	#endregion

}
