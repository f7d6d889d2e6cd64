// Written from its callers: the column balancer (ColumnBalancer.LayoutFieldsAndFrames; its twin .6.2
// reads the same test as IsCellEnd) leaves the bounds of a cell's closing paragraph as they are.
namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Whether the paragraph is the last paragraph of the table cell it stands in (false outside a cell).
		/// </summary>
		internal bool IsLastInCell()
		{
			WelriTec.TableCell cell = Owner as WelriTec.TableCell;
			return cell != null && cell.LastParagraph == this;
		}
	}
}
