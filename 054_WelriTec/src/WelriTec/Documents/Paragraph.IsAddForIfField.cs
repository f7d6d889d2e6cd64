// Written from its callers (DocumentPaginator.StartNewPage RemoveTemporaryIfFields; twins DocumentLayouter.3/.4.3, PageLayouter.4):
// true for a paragraph an IF field put in for its result, to be taken out after the layout.
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		internal bool IsAddForIfField { get; set; }
	}
}
