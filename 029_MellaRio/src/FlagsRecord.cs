internal class FlagsRecord : BiffRecord
{
    internal FlagsRecord(PageSetup2 pageSetup)
    {
        this.recordId = 0x1dd;
        this.data = new byte[2];
        if (pageSetup.HasFirstOption())
        {
            this.data[0] = (byte) (this.data[0] | 1);
        }
        if (pageSetup.HasSecondOption())
        {
            this.data[0] = (byte) (this.data[0] | 2);
        }
        if (pageSetup.HasThirdOption())
        {
            this.data[0] = (byte) (this.data[0] | 4);
        }
        if (pageSetup.HasFourthOption())
        {
            this.data[0] = (byte) (this.data[0] | 0x18);
        }
    }
}
