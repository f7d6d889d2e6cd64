// Written from its caller: the docx field writer DocxPackageWriter.LoadImageFromSource writes the whitespace after a field code with
// the one-argument aexu of the aex* family (its twins DocxPackageWriter.18.3 vct(text) and DocumentXmlWriter.27 WriteWhitespace).
internal partial class XmlContentWriter
{
	internal void aexu(string text) { WriteWhitespace(text); }
}
