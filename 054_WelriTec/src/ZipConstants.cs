#if !NETCOREAPP3_1_OR_GREATER

#endif

[System.CLSCompliant(false)]
internal sealed class ZipConstants
{
	public const int	LocalHeaderSignature = 0x04034b50;
	public const int	MinExtractVersion = 0x04;
	public const int	BufferSize = 0x1000;
	public const short	VersionNeeded = 0x14;
	public const short	Zip64Version = 0x2D;
	public const int	ShortSize = 0x02;
	public const int	IntSize = 0x04;
	public const int	CentralHeaderSignature = 0x02014b50;
	public const int	EndOfCentralSignature = 0x06054b50;
	public const uint	MaxSize = 0xFFFFFFFF;
	public const int	EndRecordSize = 12;

	private ZipConstants()
	{
	}
}
