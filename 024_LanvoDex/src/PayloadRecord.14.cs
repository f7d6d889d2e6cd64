using System.IO;

internal class PayloadRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal PayloadData Payload()
    {
        return xgb;
    }
/// read the data from the stream and 
/// fill the fields
/// 
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // Field order must match WriteFields (a 16-bit value first, then the payload's own bytes),
        // or a written record will not read back correctly.
        xga = reader.ReadUInt16();
        xgb.__n19581e27de7ced00ff1ce50b(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        writer.Write(xga);
        xgb.__n19581e27de7ced00ff1ce50b(writer);
    }

    public PayloadRecord()
    {
        // The payload object exists before ReadFields runs, and ReadFields fills it in place
        // rather than replacing it.
        xgb = new PayloadData();
    }
}
