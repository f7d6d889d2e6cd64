/// <summary>
/// Integer constants for stream results (0 ok, 1 end, 2 needs dictionary, negatives are errors),
/// window and memory limits, and buffer sizes of 8192 and 128.
/// </summary>
internal class StreamStatusCodes
{
	public const int WindowBitsLimit = 15;

	public const int MemoryLevelLimit = 15;

	public const int ResultOk = 0;

	public const int ResultStreamEnd = 1;

	public const int ResultNeedDict = 2;

	public const int ResultStreamError = -2;

	public const int ResultDataError = -3;

	public const int ResultBufferError = -5;

	public const int DefaultBufferSize = 8192;

	public const int SmallBufferSize = 128;
}
