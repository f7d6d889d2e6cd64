/*
 * Base for Escher records that holds the owning document and the record header. It frames the
 * content that subclasses read through ReadContent and write through WriteContent.
 */
using WelriTec;
using WelriTec.Core.Escher;
using System;
using System.IO;

internal abstract class EscherRecordBase2 : RecordBase3
{
    private EscherRecord2 header;
    internal Document ownerDocument;

    internal EscherRecordBase2(Document document)
    {
        this.ownerDocument = document;
        this.header = new EscherRecord2(document);
    }

    internal EscherRecordBase2(MSOFBT rt, int instance, Document document) : this(document)
    {
        this.header.Type = rt;
        this.header.Version = instance;
    }

    /// <summary>
    /// Adopts the given header and lets the subclass read content from the current position. It
    /// returns whether exactly header.Length bytes were consumed, and on a mismatch the stream is
    /// not moved back.
    /// </summary>
    internal bool ReadRecord(EscherRecord2 header, Stream stream)
    {
        this.header = header;
        int position = (int) stream.Position;
        this.ReadContent(stream);
        int num2 = ((int) stream.Position) - position;
        return (num2 == this.header.Length);
    }

    internal void Write(Stream stream)
    {
        // Builds a header from the stream, then reads this record's content through ReadRecord.
        EscherRecord2 header = new EscherRecord2(stream, this.ownerDocument);
        this.ReadRecord(header, stream);
    }

    /// <summary>
    /// Writes the header first as a placeholder, then the content, then sets Length to the content
    /// size and seeks back to rewrite the header, so the stream must be seekable. For a start of
    /// 100, a header ending at 108 and content ending at 158, Length becomes 50 and 58 is returned.
    /// </summary>
    internal int WriteRecord(Stream stream)
    {
        int position = Convert.ToInt32(stream.Position);
        this.GetHeader().WriteHeader(stream);
        int num2 = Convert.ToInt32(stream.Position);
        this.WriteContent(stream);
        int num3 = Convert.ToInt32(stream.Position);
        this.GetHeader().Length = num3 - num2;
        stream.Position = position;
        this.GetHeader().WriteHeader(stream);
        stream.Position = num3;
        return (num3 - position);
    }

    internal EscherRecord2 GetHeader()
    {
        return this.header;
    }

    internal void SetHeader(EscherRecord2 value)
    {
        this.header = value;
    }

    protected abstract void ReadContent(Stream stream);
    protected abstract void WriteContent(Stream stream);
    internal abstract EscherRecordBase2 CloneRecord();
    internal virtual void Initialize()
    {
    }
}
