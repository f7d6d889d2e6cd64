/*
 * Serializes an entry as an EntryHeader, an optional ASCII name and an EntryBody. The name is
 * present only when the header's kind code is 0x66, stored as a 16-bit length followed by that
 * many bytes; other kinds have no name field at all. The constructor creates empty parts so that
 * reading fills them in place.
 */
using System.IO;
using System.Text;

internal partial class NamedEntryRecord : RecordBase
{

    [System.Runtime.CompilerServices.SpecialName]
    internal EntryHeader GetHeader()
    {
        return this.header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeader(EntryHeader value)
    {
        this.header = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetName()
    {
        return this.name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetName(string value)
    {
        this.name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal EntryBody GetBody()
    {
        return this.body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBody(EntryBody value)
    {
        this.body = value;
    }

    protected override void ReadData(BinaryReader reader)
    {
        this.GetHeader().Read(reader);
        if (this.GetHeader().GetKind().GetCode() == 0x66)
        {
            short num2 = BinaryHelper.ReadShort(reader);
            // The byte count comes from the stream; ASCII decoding turns any byte above 0x7F into
            // a question mark, so such names do not survive a round trip.
            this.SetName(Encoding.ASCII.GetString(reader.ReadBytes((int)num2)));
        }
        this.GetBody().Read(reader);
    }

    protected override void WriteData(BinaryWriter writer)
    {
        this.GetHeader().Write(writer);
        if (this.GetHeader().GetKind().GetCode() == 0x66)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(this.GetName());
            // The length is cast to short, so names must stay under 32768 bytes to be written back
            // correctly.
            BinaryHelper.Write(writer, (short)buffer.Length);
            writer.Write(buffer);
        }
        this.GetBody().Write(writer);
    }

    public NamedEntryRecord()
    {
        this.header = new EntryHeader();
        this.name = "";
        this.body = new EntryBody();
    }
}
