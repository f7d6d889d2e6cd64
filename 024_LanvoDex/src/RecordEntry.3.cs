/*
 * Reads and writes a record as a 16-bit value followed by its payload, handing that value to the
 * payload before the payload reads its own bytes.
 */
using System.IO;


internal partial class RecordEntry : RecordBase
{
    public RecordPayload2 Payload
    {
        get
        {
            return hmj;
        }
        set
        {
            hmj = value;
        }
    }
    protected override void Read(System.IO.BinaryReader A_0)
    {
        hmi = A_0.ReadUInt16();
        // The payload receives the value first, so it is set before the payload reads the rest of
        // the stream.
        hmj.acvp(hmi);
        hmj.__n5feceb66ffc86f38d952786c(A_0);
    }
    protected override void Write(System.IO.BinaryWriter A_0)
    {
        A_0.Write(hmi);
        hmj.__n353767b239099863e13ca954(A_0);
    }
    public RecordEntry()
    {
        // The payload starts non-null so that Read and Write can call into it without a check.
        this.hmj = new RecordPayload2();
    }
}
