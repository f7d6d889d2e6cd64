/*
 * Reads and writes a record whose body is a payload block followed by two trailing bytes, which
 * reading skips.
 */
using System.IO;

internal partial class PayloadRecord : RecordBase
{
    internal PayloadBlock Payload
    {
        get { return abeb; }
        set
        {
            abeb = value;
        }
    }

    protected override void Deserialize(BinaryReader A_0)
    {
        this.Payload.__n19581e27de7ced00ff1ce50b(A_0);
        // Skips the two bytes after the payload; their values are not kept.
        A_0.ReadBytes(2);
    }

    protected override void Serialize(BinaryWriter A_0)
    {
        this.Payload.__n19581e27de7ced00ff1ce50b(A_0);
        BinaryHelper.fke(A_0, 0);
    }

    public PayloadRecord()
    {
        // Deserialize reads into this block, so it must exist first.
        this.abeb = new PayloadBlock();
    }
}
