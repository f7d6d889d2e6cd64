/*
 * Groups named integer constants used for the ZIP format: record signatures, version values, sizes
 * and offsets.
 */
using System;

[CLSCompliant(false)]
internal sealed class ZipFormat
{
	public const int LocalFileHeaderSignature = 0x4034b50;
	public const int VersionMadeBy = 4;
	public const int MaxChunkSize = 0x1000;
	public const short VersionNeededToExtract = 20;
	public const short Zip64VersionNeeded = 0x2d;
	public const int DiskNumber = 2;
	public const int ExtraFieldHeaderSize = 4;
	public const int CentralDirectorySignature = 0x2014b50;
	public const int EndOfCentralDirSignature = 0x6054b50;
	public const uint MaxUInt32 = uint.MaxValue;
	public const int EndRecordCommentOffset = 12;
	public const int EndRecordMinSize = 0x16;
	public const int Zip64EndLocatorSignature = 0x7064b50;
	public const int Zip64EndRecordSignature = 0x6064b50;

	/// <summary>
	/// The private constructor blocks instances, so the class only serves as a holder for its
	/// constants.
	/// </summary>
	private ZipFormat()
	{
	}
}
