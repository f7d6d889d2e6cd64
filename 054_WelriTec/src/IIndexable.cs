/// <summary>
/// Exposes a cell layout context; ITableModel inherits it and returns its rows typed as it.
/// </summary>
internal interface IIndexable
{
    CellLayoutContext Indexer();
}
