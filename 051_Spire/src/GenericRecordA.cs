/// <summary>
/// Passes parent, id, size and data unchanged to the base constructor and adds nothing else.
/// </summary>
internal class GenericRecordA : sprg1
{
    public GenericRecordA(spraz parent, ushort id, ushort sz, byte[] data)
        : base(parent, id, sz, data)
    {
    }
}
