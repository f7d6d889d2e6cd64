internal partial class RangeRecord : PacketBase {
    private int firstRow;
    private int lastRow;
    private ushort firstColumn;
    private ushort lastColumn;

    internal RangeRecord(SheetContext context) {
        this.context = context;
        Tag(512);
        Size(14);
    }

    /// <summary>
    /// The last row and column are stored one past the end, so rows 0 to 9 become 0 and 10.
    /// </summary>
    internal void SetRange(int rowFirst, int rowLast, ushort columnFirst, ushort columnLast) {
        firstRow = rowFirst;
        lastRow = rowLast+1;
        firstColumn = columnFirst;
        lastColumn = (ushort)(columnLast+1);
    }

    /// <summary>
    /// The body is 4+4+2+2 bytes of range plus a zero ushort, which matches the size of 14 set in
    /// the constructor.
    /// </summary>
    internal override void WriteTo(BinaryStreamWriter writer) {
        writer.Write(Tag());
        writer.Write(Size());
        writer.Write(firstRow);
        writer.Write(lastRow);
        writer.Write(firstColumn);
        writer.Write(lastColumn);
        writer.Write((ushort)0);
    }
}
