// Written from its callers (LayoutBlock.ComputeLineOffset; twins LayoutNode.6, LayoutItem.7, BookmarkTextFitter.2, which read it
// after IsInCell): the table cell the paragraph stands in, null outside a cell.
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		internal WelriTec.TableCell GetOwnerCell()
		{
			return Owner as WelriTec.TableCell;
		}
	}
}
