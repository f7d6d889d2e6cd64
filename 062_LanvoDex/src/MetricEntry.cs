/// <summary>
/// Writes Code, then First, then Second through a FontDataWriter, in that order.
/// </summary>
internal class MetricEntry {
    public short First;
    public short Second;
    public ushort Code;

    public void Write(FontDataWriter writer)
    {
        writer.WriteUInt16(Code);
        writer.WriteInt16(First);
        writer.WriteInt16(Second);
    }
}
