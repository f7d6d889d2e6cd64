/*
 * Reads a record whose type is not known in advance. It peeks the next header's Extent, lets a
 * subclass create the matching Inner record, and that record then reads the full data, header
 * included. Writing just delegates to Inner.
 */
using System.IO;

internal abstract class TypedWrapper : BinaryRecord
{
    private BinaryRecord inner;

    protected abstract void SetKind(int kind);

    internal BinaryRecord Inner
    {
        get { return this.inner; }
        set { this.inner = value; }
    }

    protected override void ReadBody(BinaryReader reader)
    {
        // PeekKind leaves the stream at the header, so Inner reads its own header too.
        this.SetKind(TypedWrapper.PeekKind(reader));
        this.inner.ReadFrom(reader);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        // With no Inner set, nothing is written.
        if (this.inner != null)
        {
            this.inner.WriteTo(writer);
        }
    }

    private static int PeekKind(BinaryReader reader)
    {
        RecordHeader header = new RecordHeader();
        header.ReadFrom(reader);
        // Moves back 8 bytes so the header is not consumed, which assumes a header read takes 8
        // bytes.
        reader.BaseStream.Position -= 8L;
        return header.Extent;
    }

    protected TypedWrapper()
    {
    }
}
