/// <summary>
/// Passes parent, id, size and data unchanged to the base constructor and adds nothing else.
/// </summary>
internal class GenericRecordC : sprg1
{
    public GenericRecordC(spraz parent, ushort id, ushort sz, byte[] data)
        : base(parent, id, sz, data)
    {
    }
}
