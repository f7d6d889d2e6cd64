internal class StreamCodes
{
	public const int WindowBitsMax = 15;

	public const int WindowBitsDefault = 15;

	public const int ModeNone = 0;

	public const int ModeFirst = 1;

	public const int ModeSecond = 2;

	/// <summary>
	/// Error codes are negative; zero and positive values are modes.
	/// </summary>
	public const int StreamError = -2;

	public const int DataError = -3;

	public const int BufferError = -5;

	public const int BufferSize = 8192;

	public const int BlockSize = 128;
}
