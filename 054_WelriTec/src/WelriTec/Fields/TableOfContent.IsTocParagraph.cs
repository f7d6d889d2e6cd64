// Written from its callers (the page-images paginator DocumentPaginator.LayoutDocumentPages TrackParagraph; the twins
// DocumentLayouter.6.2, DocumentLayouter.5 and PageLayouter.6 call it iz, ContainsParagraph and Contains): whether a
// paragraph is one of the table of contents, so that its outline level is not taken for a heading whose page the table
// lists. The readers put the table in the paragraph its TOC field starts in and flag that paragraph (Paragraph.IsTOCPara).
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class TableOfContent
	{
		internal bool IsTocParagraph(Paragraph paragraph)
		{
			return paragraph == OwnerParagraph || paragraph.IsTOCPara;
		}
	}
}
