/// <summary>
/// Record 361 holds one cell record's text as a length-prefixed string, sized at 4 bytes plus 2 per
/// character.
/// </summary>
internal class NameListChunk : BiffRecord
{
    internal NameListChunk(CellRecord3 record)
    {
        this.recordId = 361;
        int length = record.Text().Length;
        this.data = new byte[4 + length * 2];
        int offset = 0;
        BinaryCodec.WriteString(this.data, ref offset, record.Text());
    }
}
