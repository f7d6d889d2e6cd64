/// <summary>
/// Builds a two-byte BIFF record, id 0x1dd, whose first byte packs page-setup flags: 1 horizontal
/// centering, 2 vertical centering, 4 headings, 0x18 gridlines.
/// </summary>
internal class FlagsRecord : BiffRecord
{
    internal FlagsRecord(PageSetup2 pageSetup)
    {
        this.recordId = 0x1dd;
        this.data = new byte[2];
        if (pageSetup.CenterHorizontally())
        {
            this.data[0] = (byte) (this.data[0] | 1);
        }
        if (pageSetup.CenterVertically())
        {
            this.data[0] = (byte) (this.data[0] | 2);
        }
        if (pageSetup.PrintHeadings)
        {
            this.data[0] = (byte) (this.data[0] | 4);
        }
        if (pageSetup.PrintGridlines)
        {
            this.data[0] = (byte) (this.data[0] | 0x18);
        }
    }
}
