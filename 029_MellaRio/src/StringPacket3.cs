/// <summary>
/// Record 0x226 holds one string; its buffer is four bytes plus two per character, filled by
/// BinaryCodec.
/// </summary>
class StringPacket3 : BiffRecord
{
    internal StringPacket3(string strTitle)
    {
        recordId            = 0x226;
        data                = new byte[4 + strTitle.Length * 2];

        int iOffset = 0;
        BinaryCodec.WriteString( data, ref iOffset, strTitle );
    }
}
