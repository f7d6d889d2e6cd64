/// <summary>
/// Holds two corner positions and two flags. The constructor fixes them as readonly fields, and
/// nothing checks that the first values are at most the last.
/// </summary>
internal class Segment {
    private readonly int lastRow;
    private readonly int lastCol;
    private readonly int firstRow;
    private readonly int firstCol;
    private readonly bool rw;
    private readonly bool col;

    internal Segment(
        int firstRow,
        int firstCol,
        int lastRow,
        int lastCol,
        bool rw,
        bool col) {

            this.firstRow = firstRow;
            this.firstCol = firstCol;
            this.lastRow = lastRow;
            this.lastCol = lastCol;
            this.rw = rw;
            this.col = col;
    }

    /// <summary>
    /// Getter names differ from the fields: GetOffset returns firstRow, GetSize firstCol, GetIndex
    /// lastRow, GetExtent lastCol, IsFixed rw and IsOptional col.
    /// </summary>
    public int GetOffset() {
        return this.firstRow;
    }

    public int GetSize() {
        return this.firstCol;
    }

    public int GetIndex() {
        return this.lastRow;
    }

    public int GetExtent() {
        return this.lastCol;
    }

    public bool IsFixed() {
        return this.rw;
    }

    public bool IsOptional() {
        return this.col;
    }
}
