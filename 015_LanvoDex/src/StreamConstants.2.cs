/// <summary>
/// Named integer constants with no behaviour; the three error values are negative, and the two
/// buffer sizes are 8192 and 128.
/// </summary>
internal class StreamConstants
{
	public const int WindowBits = 15;
	public const int MaxWindowBits = 15;
	public const int NoFlush = 0;
	public const int PartialFlush = 1;
	public const int SyncFlush = 2;
	public const int StreamError = -2;
	public const int DataError = -3;
	public const int BufferError = -5;
	public const int LargeBufferSize = 8192;
	public const int SmallBufferSize = 128;
}
