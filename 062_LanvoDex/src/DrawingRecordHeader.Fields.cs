// The field half of the drawing record header 015 PackedHeader.cs (compiled as DrawingRecordHeader: the compiled name
// PackedHeader is 024 V.cs's 8-byte struct). Version (Kind), instance (Level), record type (Index) and length (Offset),
// as its read/write pack them. Category is the instance under the name the container records read it by (the child
// count of CompositeRecord/HeaderRecord3/ItemTable3, ShapeData's shape type; ValueFilter names the same slot Level);
// Length is the record type under the name BinaryRecord2/StrictRecord/CommandBase/ValueReader2 read it by (= Index).
internal partial class DrawingRecordHeader
{
    private short vnw;
    private long vnx;
    private int vny;
    private short vnz;

    internal short Category
    {
        get => this.Level;
        set => this.Level = value;
    }

    internal int Length
    {
        get => this.Index;
        set => this.Index = value;
    }
}
