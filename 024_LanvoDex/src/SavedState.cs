/// <summary>
/// Holds four integer dimensions and serializes them as four consecutive 32-bit integers through
/// the read and write overrides from RecordBase. The stored order is Height, Length, Depth, Width,
/// which differs from declaration order.
/// </summary>
internal class SavedState : RecordBase
{
    int width;
    int height;
    int depth;
    int length;
    internal int Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }
    internal int Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }
    internal int Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }
    internal int Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // Reads must follow the same order WriteFields uses, or the saved values land in the wrong
        // properties.
        Height = reader.ReadInt32();
        Length = reader.ReadInt32();
        Depth = reader.ReadInt32();
        Width = reader.ReadInt32();
    }
    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Each int is written as 4 bytes, so this record's fields take 16 bytes in all.
        writer.Write(Height);
        writer.Write(Length);
        writer.Write(Depth);
        writer.Write(Width);
    }
}
