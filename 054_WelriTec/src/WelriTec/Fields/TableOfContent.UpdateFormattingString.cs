// Written from its callers (the docx writer DocxPackageWriter.ProcessParagraph WriteTableOfContents; the twin
// 055 DocumentXmlWriter.3.2 names it, the out renderings DocxPackageWriter.38, DocumentXmlWriter.53 and 055 _.cs call it
// under hashed names): brings the TOC field's switches up to date before the writer puts them after the field name. This
// table of contents keeps its switches as the field code gives them (FormattingString, which also sets the TOC field's)
// and has no other settings they are built from, so the string is current already.
namespace WelriTec.Fields
{
	public partial class TableOfContent
	{
		internal void UpdateFormattingString()
		{
		}
	}
}
