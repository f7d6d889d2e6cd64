internal partial class ResourceRecord : RecordBase
{
    internal ByteBlock2 Payload() { return payload; }
    internal void Payload(ByteBlock2 A_0)
    {
        payload = A_0;
    }
    /// <summary>
    /// Reads the payload, then discards two bytes, which is where WriteBody writes its zero short
    /// after the payload.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader A_0)
    {
        Payload().Read(A_0);
        A_0.ReadBytes(2);
    }

    protected override void WriteBody(System.IO.BinaryWriter A_0)
    {
        Payload().Write(A_0);
        BinaryHelper.WriteShort(A_0, 0);
    }
    /// <summary>
    /// Starts with a new ByteBlock2 so that ReadBody has a payload to read into.
    /// </summary>
    public ResourceRecord ()
    {
        payload = new ByteBlock2();
    }
}
