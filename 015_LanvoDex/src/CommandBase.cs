/*
 * Wraps a SerializableBase as the body of a command record: on read it peeks the length in the
 * upcoming DrawingRecordHeader, passes it to the subclass's Configure, then lets the inner object
 * read the whole record, header included. Configure must leave a non-null inner through SetInner
 * before the read, while a write with no inner writes nothing.
 */
using System; using System.Collections.Generic; using System.Text; using System.IO;

internal abstract partial class CommandBase : SerializableBase
{
    private SerializableBase inner;
    protected CommandBase()
    {
    }

    protected abstract void Configure(int length);

    internal SerializableBase Inner()
    {
        return this.inner;
    }

    internal void SetInner(SerializableBase inner)
    {
        this.inner = inner;
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        this.Configure(CommandBase.PeekLength(reader));
        this.inner.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        if (this.inner != null)
        {
            this.inner.Write(writer);
        }
    }

    private static int PeekLength(BinaryReader reader)
    {
        DrawingRecordHeader header = new DrawingRecordHeader();
        header.Read(reader);
        // Rewinds so the inner object reads the header again; this assumes an 8-byte header and a
        // seekable stream.
        reader.BaseStream.Position -= 8L;
        return header.Length;
    }
}
