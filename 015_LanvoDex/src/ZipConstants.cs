/// <summary>
/// Named integer constants for ZIP archive handling: record signatures, header and field sizes,
/// version-needed values, a 4096 chunk size and the largest 32-bit unsigned value. The private
/// constructor prevents instances.
/// </summary>
[System.CLSCompliant(false)]
internal sealed class ZipConstants {
public const int LocalFileHeaderSignature = 67324752;
public const int SignatureSize = 4;
public const int MaxChunkSize = 4096;
public const short VersionNeededToExtract = 20;
public const short Zip64VersionNeeded = 45;
public const int ShortSize = 2;
public const int IntSize = 4;
public const int CentralDirectorySignature = 33639248;
public const int EndOfCentralDirectorySignature = 101010256;
public const uint MaxUInt32 = 4294967295u;
public const int Zip64LocatorSize = 12;
public const int EndOfCentralDirectorySize = 22;
public const int Zip64LocatorSignature = 117853008;
public const int Zip64EndSignature = 101075792;
private ZipConstants() {
}
}
