/*
 * Cell-selection mouse controller that forwards every mouse event unchanged to the inherited grid
 * cell-selection logic.
 */
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Scroll;

internal class CellSelectMouseController : GridSelectCellsMouseController
{
	public CellSelectMouseController(GridControlBase gridControl)
		: base(gridControl)
	{
	}

	public override void ProcessMouseEvent(MouseControllerEventArgs e)
	{
		base.ProcessMouseEvent(e);
	}
}
