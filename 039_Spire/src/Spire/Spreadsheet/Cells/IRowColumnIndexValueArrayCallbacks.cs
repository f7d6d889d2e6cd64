/*
 * Callbacks for a value added or removed at a cell index.
 */
namespace Spire.Spreadsheet.Cells
{
	internal interface IRowColumnIndexValueArrayCallbacks<T>
	{
		void OnValueAdded(RowColumnIndex index, T value);

		void OnValueRemoved(RowColumnIndex index, T value);
	}
}
