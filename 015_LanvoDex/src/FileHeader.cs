/*
 * Binary header record made of a root RecordHeader followed by two 64-bit numbers, an offset and a
 * length. Reading parses the root, checks it through the overridable Validate, and only then reads
 * the two numbers. Writing emits the same three parts in the same order without validating.
 */
using System;
using System.IO;

internal class FileHeader : BinaryRecord
{
    RecordHeader root;
    private long offset;
    long length;

    public RecordHeader Root() { return root; }
    public long Offset() { return offset; }

    public void SetOffset(long value) { offset = value; }

    public long Length() { return length; }
    public void SetLength(long value) { length = value; }

    /// <summary>
    /// Rejects a root whose group, index, code or value differs from the expected constants; every
    /// failure throws the same message.
    /// </summary>
    protected virtual void Validate()
    {
        if (Root().Group() != 61460)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        if (Root().Index() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        if (Root().Code() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        if (Root().Value() != 8)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
    }

    /// <summary>
    /// Validation comes before the offset and length, so a bad root stops reading before those
    /// sixteen bytes are consumed.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        Root().Read(reader);
        Validate();
        SetOffset(StreamHelper.ReadInt64(reader));
        SetLength(StreamHelper.ReadInt64(reader));
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        Root().Write(writer);
        StreamHelper.WriteInt64(writer, Offset());
        StreamHelper.WriteInt64(writer, Length());
    }
}
