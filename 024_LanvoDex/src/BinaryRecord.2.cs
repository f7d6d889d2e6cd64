/*
 * Serializes a record as its header followed by two bytes. Read and Write must stay mirror images
 * so records written here read back aligned.
 */
using System.IO;

internal class BinaryRecord : RecordBase
{
    private RecordHeader header;

    internal RecordHeader Header
    {
        get
        {
            return this.header;
        }
        set
        {
            this.header = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        Header.Read(reader);
        // Skips the two bytes after the header without storing them, matching the zero Int16 that
        // Write emits.
        reader.ReadBytes(2);
    }

    protected override void Write(BinaryWriter writer)
    {
        Header.Write(writer);
        BinaryHelper.WriteInt16(writer, 0);
    }

    // Constructor
    public BinaryRecord()
    {
        this.header = new RecordHeader();
    }
}
