/// <summary>
/// Plain sprg1 subclass that only forwards parent, id, length and data to its base constructor.
/// </summary>
internal class RecordTypeC : sprg1
{
    public RecordTypeC(spraz parent, ushort id, ushort length, byte[] data) : base(parent, id, length, data)
    {
    }
}
