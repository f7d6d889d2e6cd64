/*
 * Wraps one child record: reading first peeks the child's header length and hands it to the
 * subclass through SetCount, then lets the child read itself. Child must be set before reading,
 * while writing simply skips a null child.
 */
using System.IO;

internal abstract class ParentRecord : RecordBase
{
    private RecordBase child;

    protected abstract void SetCount(int count);

    internal RecordBase Child
    {
        get { return child; }
        set { child = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        SetCount(PeekLength(reader));
        child.ReadFrom(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        if (child != null)
            child.WriteTo(writer);
    }

    private static int PeekLength(BinaryReader reader)
    {
        ByteBuffer6 header = new ByteBuffer6();
        header.ReadFrom(reader);
        // Steps back 8 bytes so the child's own read starts at its header.
        reader.BaseStream.Position -= 8;
        return header.GetLength();
    }
}
