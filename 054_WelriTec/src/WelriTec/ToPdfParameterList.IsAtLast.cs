// Written from its callers (TableLayoutEngine.Layout; its renderings TableLayoutEngine.3/.3.3/.22, TableRowLayout.3.2/.4,
// TableCellLayout, FloatingTableLayout.2, 055 TableLayout.2): the render option the table layouter reads through the renderer's
// parameters (DocumentPaginator.GetPdfParameters, the same accessor that gives IsHidden in ColumnBalancer.LayoutObject/.b, BodyLayoutPass.13).
namespace WelriTec
{
	public partial class ToPdfParameterList
	{
		/// <summary>
		/// Whether the first row of a table in a text box is laid out with an "at least" height (grows with its content)
		/// rather than the exact height it was given.
		/// </summary>
		public bool IsAtLast { get; set; }
	}
}
