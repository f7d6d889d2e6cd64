/*
 * Keeps a raw byte field whose length is fixed at construction, reads that many bytes, and writes
 * the payload back unchanged.
 */
using System.IO;

internal class BinaryBlobField : RecordBase2
{
    // Methods
    internal BinaryBlobField(int A_0)
    {
        this.hna = A_0;
    }

    // Properties
    public byte[] Payload
    {
        get { return this.hmz; }
        set { this.hmz = value; }
    }

    // Methods
    protected override void ReadContent(BinaryReader A_0)
    {
        this.Payload = A_0.ReadBytes(this.hna);
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        // A null payload writes zero bytes rather than padding to the fixed length.
        if (this.Payload != null)
        {
            A_0.Write(this.Payload);
        }
    }
}
