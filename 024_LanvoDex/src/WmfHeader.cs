/*
 * Holds metafile header fields read in a fixed order from a binary reader, exposing only the
 * object count as an int.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

/// <summary>
/// Metafile header record
/// </summary>
internal class WmfHeader
{
	private uint fileSize;

	private ushort fileType;

	private ushort headerSize;

	private uint maxRecordSize;

	private ushort objectCount;

	private ushort memberCount;

	private ushort version;

	internal int ObjectCount
	{
		get
		{
			return objectCount;
		}
	}

	/// <summary>
	/// Consumes exactly 18 bytes in this order, without validating any field.
	/// </summary>
	internal void Read(BinaryReader reader)
	{
		fileType = reader.ReadUInt16();
		headerSize = reader.ReadUInt16();
		version = reader.ReadUInt16();
		fileSize = reader.ReadUInt32();
		objectCount = reader.ReadUInt16();
		maxRecordSize = reader.ReadUInt32();
		memberCount = reader.ReadUInt16();
	}
}
