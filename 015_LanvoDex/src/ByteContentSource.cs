/// <summary>
/// Base for content that can be split into an array of stream parts.
/// </summary>
internal abstract class ByteContentSource
{
	internal abstract StreamSource[] GetParts();
}
