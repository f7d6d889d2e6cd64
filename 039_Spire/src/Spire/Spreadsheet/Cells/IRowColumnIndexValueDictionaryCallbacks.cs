/*
 * Callbacks taking a cell index and value: one for an added cell, one detaching a visual.
 */
namespace Spire.Spreadsheet.Cells
{
	internal interface IRowColumnIndexValueDictionaryCallbacks<T>
	{
		void OnCellAdded(RowColumnIndex index, T value);

		void DetachVisual(RowColumnIndex index, T value);
	}
}
