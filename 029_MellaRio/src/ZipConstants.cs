/*
 * Named numeric values for the zip code, kept in a sealed class whose private constructor prevents
 * instances; it is marked not CLS-compliant because Zip64Mask is a uint.
 */
using System;

[CLSCompliant(false)]
internal sealed class ZipConstants
{
	public const int LocalFileHeaderSignature = 67324752;
	public const int ZipVersion = 4;
	public const int DefaultBufferSize = 4096;
	public const short DefaultVersion = 20;
	public const short Zip64Version = 45;
	public const int CompressionDeflated = 2;
	public const int DataDescriptorFlag = 4;
	public const int CentralDirectorySignature = 33639248;
	public const int EndOfCentralDirectorySignature = 101010256;
	public const uint Zip64Mask = uint.MaxValue;
	public const int DataDescriptorSize = 12;
	public const int ZipEntryHeaderSize = 80;

	private ZipConstants()
	{
	}
}
