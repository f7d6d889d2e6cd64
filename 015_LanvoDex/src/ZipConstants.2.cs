/*
 * Groups fixed integer values for ZIP headers and records; the private constructor means the
 * constants are reached only through the type name.
 */
using System;

[CLSCompliant(false)]
internal sealed class ZipConstants
{
	public const int LocalHeaderSignature = 67324752;

	public const int ExtractVersionMinimum = 4;

	public const int DefaultBufferSize = 4096;

	public const short ZipVersionNeeded = 20;

	public const short ZipVersionMadeBy = 45;

	public const int CompressionFlags = 2;

	public const int StoredMethod = 4;

	public const int CentralDirectorySignature = 33639248;

	public const int EndOfCentralDirectorySignature = 101010256;

	/// <summary>
	/// Equals uint.MaxValue, with all 32 bits set.
	/// </summary>
	public const uint Zip64Mask = 4294967295u;

	public const int EndRecordSize = 12;

	private ZipConstants()
	{
	}
}
