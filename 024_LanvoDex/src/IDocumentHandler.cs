/// <summary>
/// Creates styled nodes from a content stream and splits a name into prefix and local parts.
/// </summary>
internal interface IDocumentHandler
{
	IStyledNode CreateNode(ContentStream4 stream);
	void SplitName(string name, out string prefix, out string localName);
}
