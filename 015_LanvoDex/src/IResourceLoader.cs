/// <summary>
/// Produces a ProcessedImage from an IElementReader.
/// </summary>
internal interface IResourceLoader
{
	ProcessedImage Process(IElementReader reader);
}
