/// <summary>
/// Plain sprg1 subclass; the constructor hands parent, id, length and data straight to the base.
/// </summary>
internal class RecordTypeB : sprg1
{
    public RecordTypeB(spraz parent, ushort id, ushort length, byte[] data) : base(parent, id, length, data)
    {
    }
}
