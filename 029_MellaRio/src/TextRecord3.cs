internal partial class TextRecord3 : BiffRecord
{
    internal TextRecord3(CellRecord3 cell)
    {
        this.recordId = 0x241;
        int num = 0;
        string str = cell.Text();
        // Two bytes per character plus four, so a 5-character text gives a 14-byte buffer.
        this.data = new byte[(str.Length * 2) + 4];
        BinaryCodec.WriteString(this.data, ref num, str);
    }
}
