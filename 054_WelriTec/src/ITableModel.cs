/// <summary>
/// Describes a table by its layout, start row, dimensions, indexable rows and cells.
/// </summary>
internal interface ITableModel : IIndexable
{
    ITableLayout Layout();
    int StartRowIndex();
    int RowCount();
    int ColumnCount();
    IIndexedCollection GetCell(int row, int column);
    IIndexable GetRow(int index);
}
