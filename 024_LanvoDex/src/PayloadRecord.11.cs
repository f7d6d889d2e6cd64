/*
 * Reads or writes the payload and then two trailing bytes: reading skips them, and writing calls
 * BinaryHelper.hoc with 0.
 */
using System.IO;

internal class PayloadRecord : RecordBase
{
    private RecordPayload payload;

    internal RecordPayload Payload
    {
        get
        {
            return payload;
        }
        set
        {
            this.payload = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        this.Payload.__n19581e27de7ced00ff1ce50b(reader);
        reader.ReadBytes(2);
    }

    protected override void Write(BinaryWriter writer)
    {
        this.Payload.__n19581e27de7ced00ff1ce50b(writer);
        BinaryHelper.hoc(writer, 0);
    }

    public PayloadRecord()
    {
        // Creating the payload here lets Read and Write call it without an earlier assignment.
        this.payload = new RecordPayload();
    }
}
