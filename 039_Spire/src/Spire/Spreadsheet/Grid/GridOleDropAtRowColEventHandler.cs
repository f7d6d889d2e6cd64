/*
 * Handler delegate for a drop onto a cell at the end of a drag; its attributes place it under
 * Behavior and state that it fires before the data are applied.
 */
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	[Category("Behavior")]
	[Description("Occurs when the user releases the mouse over a cell at the end of an OLE drag-and-drop operation and before the data are applied to the grid.")]
	internal delegate void GridOleDropAtRowColEventHandler(object sender, GridOleDropAtRowColEventArgs e);
}
