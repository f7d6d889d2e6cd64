/*
 * Reads and writes a RecordData payload followed by a two-byte trailer; the trailer is skipped on
 * read and written through BinaryHelper on write.
 */
using System.IO;

internal partial class PaddedRecord : RecordBase
{
    internal RecordData Payload
    {
        get { return this.payload; }
        set { this.payload = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        this.Payload.Read(reader);

        reader.ReadBytes(2);
    }

    protected override void Write(BinaryWriter writer)
    {
        this.Payload.Write(writer);

        BinaryHelper.Write(writer, 0);
    }

    public PaddedRecord()
    {
        // Created here so that Read can fill the payload without a null check.
        this.payload = new RecordData();
    }
}
