/*
 * Gathers ZIP record signatures, field sizes and version numbers as compile-time constants shared
 * by archive code; the private constructor keeps the class from being instantiated.
 */
using System;

// Zip signatures constants
[CLSCompliant(false)]
internal sealed class ZipConstants
{
    /// <summary>
    /// File header constant.
    /// </summary>
    public const int LocalFileHeaderSignature = 0x04034B50;

    public const int FieldSizeFour = 4;

    public const int DefaultBufferSize = 4096;

    public const short MinimumVersionNeeded = 20;

    public const short Zip64VersionNeeded = 45;

    public const int VersionMadeByShort = 2;

    public const int ShortWordSize = 4;

    /// <summary>
    /// File header constant.
    /// </summary>
    public const int CentralDirectorySignature = 0x02014B50;

    public const int EndOfCentralDirectorySignature = 0x06054B50;

    /// <summary>
    /// Largest 32-bit unsigned value; a ZIP field holding it means the real value is kept in a
    /// Zip64 record.
    /// </summary>
    public const uint MaxUnsignedInt = 0xFFFFFFFF;

    public const int Zip64LocatorSize = 12;

    /// <summary>
    /// Length in bytes of the end of central directory record, not counting its trailing comment.
    /// </summary>
    public const int EndOfCentralDirectorySize = 22;

    public const int Zip64LocatorSignature = 0x07064B50;

    public const int Zip64EndSignature = 0x06064B50;

    private ZipConstants() { }
}
