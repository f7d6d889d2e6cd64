/*
 * Stores render style entries by row and column index and acts as its own callback target,
 * rebinding each added entry to its key and disposing detached ones.
 */
namespace Spire.Spreadsheet.Grid
{
	internal class GridRenderStyleInfoDictionary : Spire.Spreadsheet.Cells.RowColumnIndexValueDictionary<Spire.Spreadsheet.Grid.GridRenderStyleInfo>, Spire.Spreadsheet.Cells.IRowColumnIndexValueDictionaryCallbacks<Spire.Spreadsheet.Grid.GridRenderStyleInfo>
	{
		public GridRenderStyleInfoDictionary()
			: base()
		{
			// Registers this instance to receive the add and detach callbacks defined below.
			SetCallbacks(this);
		}

		public void OnCellAdded(Spire.Spreadsheet.Cells.RowColumnIndex key, Spire.Spreadsheet.Grid.GridRenderStyleInfo value)
		{
			// Makes the entry's cell identity match the key it is stored under.
			value.CellIdentity.Reinitialize(key);
		}

		public void DetachVisual(Spire.Spreadsheet.Cells.RowColumnIndex key, Spire.Spreadsheet.Grid.GridRenderStyleInfo value)
		{
			value.Dispose();
		}
	}
}
