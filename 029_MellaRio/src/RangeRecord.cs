internal partial class RangeRecord : PacketBase {
    private int firstRow;
    private int lastRow;
    private ushort firstColumn;
    private ushort lastColumn;

    internal RangeRecord(SheetContext context) {
        fto = context;
        ftx(512);
        ftt(14);
    }

    internal void SetRange(int rowFirst, int rowLast, ushort columnFirst, ushort columnLast) {
        firstRow = rowFirst;
        lastRow = rowLast+1;
        firstColumn = columnFirst;
        lastColumn = (ushort)(columnLast+1);
    }

    internal override void Write(RecordWriter5 writer) {
        writer.Write(ftw());
        writer.Write(fts());
        writer.Write(firstRow);
        writer.Write(lastRow);
        writer.Write(firstColumn);
        writer.Write(lastColumn);
        writer.Write((ushort)0);
    }
}
