/// <summary>
/// Compresses text into bytes and reports which CompressionType it implements.
/// </summary>
internal interface ICompressor
{
	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.CompressionType Type();

	byte[] Compress(string text);
}
