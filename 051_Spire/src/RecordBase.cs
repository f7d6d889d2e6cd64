/// <summary>
/// Base for records that carry a 16-bit code and a 16-bit options word. Subclasses supply both
/// WriteTo forms and the total size, and GetPayloadSize subtracts the BiffHeader size from that
/// total to give the bytes that follow the header.
/// </summary>
internal abstract class RecordBase
{
    private ushort code;
    private ushort options;

    public abstract void WriteTo(TransferStream stream);

    public abstract void WriteTo(byte[] buffer, ref int offset);

    public abstract int GetSize();

    public RecordBase(ushort code, ushort options)
    {
        this.code = code;
        this.options = options;
    }

    public ushort GetCode() => code;

    public void SetCode(ushort value)
    {
        code = value;
    }

    public ushort GetOptions() => options;

    public void SetOptions(ushort value) =>
        options = value;

    public unsafe int GetPayloadSize() => GetSize() - sizeof (BiffHeader);
}
