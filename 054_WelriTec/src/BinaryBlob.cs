/// <summary>
/// Holds an OfficeArt record body as raw bytes. ReadBody fills the array with exactly the header's
/// Length bytes, and WriteBody writes the whole array back. Duplicate copies the bytes into a new
/// array and gives the copy a cloned header.
/// </summary>
internal class BinaryBlob : OfficeArtRecord
{
    private byte[] data;

    internal byte[] GetBuffer()
    {
        return this.data;
    }

    internal void SetBuffer(byte[] value)
    {
        this.data = value;
    }

    internal BinaryBlob(WelriTec.Document doc) : base(doc)
    {
    }

    protected override void ReadBody(System.IO.Stream stream)
    {
        int length = GetHeader().Length;
        // Rejects a negative length before allocating. On seekable streams it also rejects a
        // length larger than the bytes left.
        if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
        {
            throw new System.IO.InvalidDataException();
        }
        data = new byte[length];
        int offset = 0;
        // Read may return fewer bytes than asked, so this loops until the buffer is full; zero
        // means the stream ended early.
        while (offset < length)
        {
            int read = stream.Read(this.data, offset, length - offset);
            if (read <= 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            offset += read;
        }
    }

    protected override void WriteBody(System.IO.Stream stream)
    {
        stream.Write(this.data, 0, this.data.Length);
    }

    internal override OfficeArtRecord Duplicate()
    {
        BinaryBlob record = new BinaryBlob(this.document);
        record.data = new byte[this.data.Length];
        this.data.CopyTo(record.data, 0);
        record.SetHeader(this.GetHeader().Clone());
        record.document = this.document;
        return record;
    }

    internal override void Reset2()
    {
        base.Reset2();
        data = null;
    }
}
