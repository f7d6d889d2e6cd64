/// <summary>
/// Resolves a brush either from an inline color or from an object table entry, depending on
/// header.ybk().asji(0). Read must run before GetObject, and the header, reader and table are
/// fetched from the source once at construction.
/// </summary>
internal class ObjectResolver
{
    private readonly ObjectTable objectTable;
    private readonly BinaryReader2 reader;
    private readonly RecordHeader header;
    private readonly IPlayerSource source;
    private int objectIndex;
    private ColorValue color;
    private bool isColor;

    public ObjectResolver(IPlayerSource source)
    {
        this.source = source;
        header = this.source.agox();
        reader = this.source.agoy();
        objectTable = this.source.agoz();
    }

    public BrushRecord GetObject()
    {
        if (isColor)
        {
            return new Brush2(color);
        }

        // Before any Read, isColor is false and objectIndex is 0, so the table is queried at index
        // 0; the cast throws if the entry is not a BrushRecord.
        return (BrushRecord)objectTable.asjc(objectIndex);
    }

    public void Read()
    {
        isColor = header.ybk().asji(0);
        if (isColor)
        {
            color = reader.anzj();
            return;
        }

        objectIndex = reader.ReadInt32();
    }
}
