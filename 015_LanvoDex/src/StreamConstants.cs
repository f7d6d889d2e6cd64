/// <summary>
/// Named integer constants: window-bit sizes of 15, the modes None, Partial and Sync as 0 to 2,
/// negative status codes, and chunk sizes of 8192 and 128.
/// </summary>
internal class StreamConstants
{
#pragma warning disable 169
	public const int MaxWindowBits = 15;
	
	public const int DefaultWindowBits = 15;
	
	public const int None = 0;
	
	public const int Partial = 1;
	
	public const int Sync = 2;
	
	public const int NeedDictionary = -2;
	
	public const int DataError = -3;
	
	public const int BufferError = -5;
	
	public const int ChunkSize = 8192;
	public const int SmallBlock = 128;
#pragma warning restore 169
}
