/*
 * Reads a fixed-size binary header from a stream and exposes the record count it carries.
 */
using System.IO;

internal class FileHeaderRecord
{
	private uint dword1;

	private ushort word1;

	private ushort word2;

	private uint dword2;

	private ushort recordCount;

	private ushort word4;

	private ushort word3;

	internal int RecordCount()
	{
		return recordCount;
	}

	/// <summary>
	/// Fields are read in stream order, not declaration order: three 16-bit words, a 32-bit value,
	/// the count, another 32-bit value and a final word, 18 bytes in all.
	/// </summary>
	internal void ReadFrom(BinaryReader reader)
	{
		word1 = reader.ReadUInt16();
		word2 = reader.ReadUInt16();
		word3 = reader.ReadUInt16();
		dword1 = reader.ReadUInt32();
		recordCount = reader.ReadUInt16();
		dword2 = reader.ReadUInt32();
		word4 = reader.ReadUInt16();
	}
}
