internal class WordInnerRecord : sprg1
{
    public WordInnerRecord( spraz parent , ushort recordType , ushort length , byte[] data ) : base(parent, recordType, length, data)
    {
    }
}
