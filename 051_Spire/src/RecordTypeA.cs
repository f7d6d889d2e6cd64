/// <summary>
/// Plain sprg1 subclass whose constructor forwards parent, id, length and data unchanged.
/// </summary>
internal class RecordTypeA : sprg1
{
    public RecordTypeA(spraz parent, ushort id, ushort length, byte[] data) : base(parent, id, length, data)
    {
    }
}
