/// <summary>
/// Reads and writes a fixed-layout binary record made of a 32-bit id, a 16-bit kind, a header
/// block, 14 reserved bytes, a footer block and a trailing 16-bit value. Deserialize discards the
/// reserved bytes and the trailing value, and Serialize writes zeros in their place, so the two
/// methods must keep the same field order to round-trip. Header and footer start as new instances
/// and can be replaced through their setters.
/// </summary>
internal class RecordEntry2
    : RecordBase2
{
    private int recordId;

    private short recordKind;

    private HeaderBlock header = new HeaderBlock();

    private BinaryRecordHeader footer = new BinaryRecordHeader();

    internal int RecordId()
    {
        return this.recordId;
    }

    internal void SetRecordId(int A_0)
    {
        this.recordId = A_0;
    }

    internal short RecordKind()
    {
        return this.recordKind;
    }

    internal void SetRecordKind(short A_0)
    {
        this.recordKind = A_0;
    }

    internal HeaderBlock Header()
    {
        return this.header;
    }

    internal void SetHeader(HeaderBlock A_0)
    {
        this.header = A_0;
    }

    internal BinaryRecordHeader Footer()
    {
        return this.footer;
    }

    internal void SetFooter(BinaryRecordHeader A_0)
    {
        this.footer = A_0;
    }

    protected override void Deserialize(System.IO.BinaryReader A_0)
    {
        this.SetRecordId(A_0.ReadInt32());
        this.SetRecordKind(A_0.ReadInt16());
        this.Header().Read(A_0);
        A_0.ReadBytes(14);
        this.Footer().Read(A_0);
        A_0.ReadInt16();
    }

    protected override void Serialize(System.IO.BinaryWriter A_0)
    {
        A_0.Write(RecordId());
        A_0.Write(RecordKind());
        Header().Write(A_0);
        A_0.Write(new byte[14]);
        Footer().Write(A_0);
        A_0.Write((short)0);
    }
}
