/*
 * Reads a 16-bit revision and assigns it to the inner ItemRecord before that record reads itself.
 */
using System.IO;

class WrappedRecord : SerializableBase
{
    #region Members and constructor
    public ItemRecord Inner
    {
        get => inner;
        set
        {
            inner = value;
        }
    }

    private ushort revision;
    private ItemRecord inner;

    public WrappedRecord()
    {
        inner = new ItemRecord();
    }
    #endregion

    protected override void ReadContent(BinaryReader reader)
    {
        revision = reader.ReadUInt16();

        inner.Revision = revision;
        inner.Read(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        // Writes the revision last read, which is zero on a new instance, not inner.Revision.
        writer.Write(revision);

        inner.Write(writer);
    }
}
