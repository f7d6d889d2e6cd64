/// <summary>
/// Holds a cell's border format with its row, column and span counts; CopyFrom takes all five
/// fields from another snapshot.
/// </summary>
internal class CellFormatSnapshot {
    internal BorderStyle6 Format;
    internal int Row;
    internal int Column;
    internal int RowSpan;
    internal int ColumnSpan;

    internal void CopyFrom(CellFormatSnapshot source) {
        Format = source.Format;
        Row = source.Row;
        ColumnSpan = source.ColumnSpan;
        Column = source.Column;
        RowSpan = source.RowSpan;
    }

    public CellFormatSnapshot() {
    }
}
