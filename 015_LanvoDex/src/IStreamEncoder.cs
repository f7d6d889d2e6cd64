/// <summary>
/// Encodes text into bytes and reports which CompressionType the encoding uses.
/// </summary>
interface IStreamEncoder
{
	LanvoDex.CompressionType Compression();

	byte[] Encode(string text);
}
