/// <summary>
/// Holds left, right and data values; the flag constants are the single bits 1, 2, 4 and 8, so they
/// combine with bitwise OR.
/// </summary>
internal struct GlyphMetricsHeader
{
	public const int FlagRead = 2;
	public const int FlagWrite = 1;
	public const int FlagModify = 4;
	public const int FlagAll = 8;
	public short Left;
	public short Right;
	public uint Data;
}
