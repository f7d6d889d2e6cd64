/*
 * Groups the ZIP record signatures and the version, compression, size and marker constants used by
 * the archive code. The private constructor stops instances from being made.
 */
using System;

/// <summary>
/// Needed because Zip64Marker is a uint, and uint is not CLS-compliant.
/// </summary>
[CLSCompliant(false)]
internal sealed class ZipFormat
{
    public const int LocalHeaderSignature = 0x04034B50;
    public const int VersionNeeded = 0x4;
    public const int BufferSize = 0x1000;
    public const short VersionNeededToExtract = 0x14;
    public const short Zip64VersionNeeded = 0x2d;

    public const int CompressionDeflate = 0x02;
    public const int CompressionStored = 0x04;
    public const int CentralHeaderSignature = 0x02014B50;

    public const int EndOfCentralDirSignature = 0x06054B50;
    public const uint Zip64Marker = 0xffffffff;
    public const int EncryptionHeaderSize = 0xc;
    public const int EndRecordSize = 0x16;

    public const int Zip64EndLocatorSignature = 0x07064B50;
    public const int Zip64EndRecordSignature = 0x06064B50;

    private ZipFormat()
    {
    }
}
