// Written from its callers (DocumentPaginator.StartNewPage RemoveTemporaryIfFields; twins DocumentLayouter.3/.4.3, PageLayouter.4):
// true for an item an IF field put in a paragraph for its result, to be taken out after the layout.
namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase
	{
		internal bool IsAddForIfField { get; set; }
	}
}
