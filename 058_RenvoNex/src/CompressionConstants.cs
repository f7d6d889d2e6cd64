/// <summary>
/// Contains the constants that are used for data compression.
/// </summary>
class CompressionConstants
{
	/// <summary>
	/// The default size of the compression window in bits.
	/// </summary>
	public const int DefaultWindowBits = 15;

	/// <summary>
	/// The largest size of the compression window in bits.
	/// </summary>
	public const int MaxWindowBits = 15;

	/// <summary>
	/// Result code for success.
	/// </summary>
	public const int ZOk = 0;

	/// <summary>
	/// Result code for the end of the stream.
	/// </summary>
	public const int ZStreamEnd = 1;

	/// <summary>
	/// Result code for a needed dictionary.
	/// </summary>
	public const int ZNeedDict = 2;

	/// <summary>
	/// Result code for a stream error.
	/// </summary>
	public const int ZStreamError = -2;

	/// <summary>
	/// Result code for a data error.
	/// </summary>
	public const int ZDataError = -3;

	/// <summary>
	/// Result code for a buffer error.
	/// </summary>
	public const int ZBufError = -5;

	/// <summary>
	/// The size of a large buffer.
	/// </summary>
	public const int LargeBufferSize = 0x2000;

	/// <summary>
	/// The size of a small buffer.
	/// </summary>
	public const int SmallBufferSize = 0x80;
}
