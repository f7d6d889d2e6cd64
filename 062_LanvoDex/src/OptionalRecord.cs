/*
 * Reads and writes a 16-bit count that is followed by a PaddingBlock only when the count is not
 * zero. Write decides from Count alone, while IsEmpty only records what Read found.
 */
using System.IO;

/// <summary>
/// A count followed by a padding block that is only present when the count is not zero.
/// </summary>
internal class OptionalRecord : RecordBase
{
    private short _count;
    private PaddingBlock _padding = new PaddingBlock();
    private bool _isEmpty = true;

    public bool IsEmpty
    {
        get { return _isEmpty; }
    }

    public void SetIsEmpty(bool isEmpty)
    {
        _isEmpty = isEmpty;
    }

    internal short Count
    {
        get { return _count; }
    }

    internal void SetCount(short count)
    {
        _count = count;
    }

    internal PaddingBlock Padding
    {
        get { return _padding; }
    }

    internal void SetPadding(PaddingBlock padding)
    {
        _padding = padding;
    }

    protected override void Read(BinaryReader reader)
    {
        SetCount(reader.ReadInt16());
        // A zero count reads nothing further and leaves IsEmpty as it was, which is true unless it
        // was set otherwise.
        if (Count == 0)
            return;
        _isEmpty = false;
        Padding.ReadFrom(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(Count);
        // IsEmpty plays no part here, so setting it does not change the output.
        if (Count != 0)
        {
            Padding.WriteTo(writer);
        }
    }
}
