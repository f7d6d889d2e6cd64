internal class ShortStringRecord2 : BiffRecord
{
    internal ShortStringRecord2(string text)
    {
        this.recordId = 551;
        this.payload = new byte[4 + text.Length * 2];
        int offset = 0;
        BinarySerializer.WriteString(this.payload, ref offset, text);
    }
}
