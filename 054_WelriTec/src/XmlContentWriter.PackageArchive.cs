// XmlContentWriter (MarkupWriter) members under the names PackageArchive (flat package) uses.
internal partial class XmlContentWriter
{
	// PackageArchive.Save: aeyt(true) the standalone XML declaration, aeyr(name, text) the processing instruction after it.
	internal void aeyt(bool standalone) { StartDocumentStandalone(standalone); }
	internal void aeyr(string name, string text) { AddProcessingInstruction(name, text); }
}
