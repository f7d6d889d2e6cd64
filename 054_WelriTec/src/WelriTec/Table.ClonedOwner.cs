// Written from its callers: the owner a cloned table keeps while it stands outside the document, which the table
// layouters fall back on when the table has no owner (TableLayoutEngine.LayoutTableCell FindSectionMargins; the same in the out twins
// TableLayouter.2, TableLayoutEngine.2.5/.4/.4.3, FloatingTableLayout.3, TableWidgetLayout.TableLayout, 055 TableLayout.3).
// No clone method in any copy sets it (CloneImpl keeps no owner), so it reads null and the walk finds no section.
namespace WelriTec
{
	public partial class Table
	{
		internal DocumentObject ClonedOwner { get; set; }
	}
}
