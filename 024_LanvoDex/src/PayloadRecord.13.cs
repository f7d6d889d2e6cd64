/// <summary>
/// Reads and writes a 16-bit code followed by a value block, in the same order both ways; the block
/// is created in the constructor and filled or written in place.
/// </summary>
internal class PayloadRecord : RecordBase
{
    private ushort code;
    private ValueBlock payload;

    internal ValueBlock Payload
    {
        get { return payload; }
    }

    protected override void ReadContent(System.IO.BinaryReader A_0)
    {
        code = A_0.ReadUInt16();
        payload.__n19581e27de7ced00ff1ce50b(A_0);
    }

    protected override void WriteContent(System.IO.BinaryWriter A_0)
    {
        A_0.Write(code);
        payload.__n19581e27de7ced00ff1ce50b(A_0);
    }

    public PayloadRecord()
    {
        payload = new ValueBlock();
    }
}
