using System;

/// <summary>
/// Defines constants for the zip format.
/// </summary>
[CLSCompliant(false)]
internal sealed class ZipConstants
{
	#region Constants
	/// <summary>
	/// The Local header signature
	/// </summary>
	public const int LocalFileHeaderSignature = 0x04034b50;

	public const int MinimumVersion = 4;

	public const int HeaderAlignment = 4096;

	public const short VersionNeededToExtract = 20;

	public const short Zip64VersionNeeded = 45;

	public const int CompressionSpeedFlag = 2;

	public const int FormatVersionFlag = 4;

	/// <summary>
	/// The Central header signature
	/// </summary>
	public const int CentralDirectorySignature = 0x02014b50;

	/// <summary>
	/// The End of central dir signature
	/// </summary>
	public const int EndOfCentralDirectorySignature = 0x06054b50;

	public const uint Zip32MaxValue = 0xFFFFFFFF;

	public const int EncryptionHeaderLength = 12;
	#endregion

	#region Constructors
	// Constructor is private to prevent any instances.
	private ZipConstants()
	{
	}
	#endregion
}
