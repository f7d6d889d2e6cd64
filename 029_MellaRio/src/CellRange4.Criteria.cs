// Written from its callers (for the PDF page renderer ImageRenderer): members its callers name that no
// built file holds.

// The layout of one cell on a page (CellRange4.cs): ImageRenderer.BuildCellLayout (BuildCellLayout) hands it the sheet hyperlink whose
// area holds the cell, under the name of the setter of its drawing anchor (Criteria(CellLayout)).
internal partial class CellRange4
{
	private Hyperlink link;

	public void Criteria(Hyperlink value)
	{
		link = value;
	}
}
