// Rest of Worksheet2 (src/Worksheet2.cs), written from its callers.
internal partial class Worksheet2
{
    // The outline settings the BIFF sheet reader (Reader.cs, WSBOOL record 0x81) clears when the record says so: summary
    // rows below their detail (MS-XLS WsBool fRowSumsBelow, bit 64) and summary columns right of their detail
    // (fColSumsRight, bit 128). The sheet keeps them in its WSBOOL options (optionFlags), so the outline is the sheet.
    internal Worksheet2 GetOutline()
    {
        return this;
    }

    internal bool SummaryRowBelow
    {
        get { return (optionFlags & 64) != 0; }
        set
        {
            if (value)
                optionFlags |= 64;
            else
                optionFlags &= -65;
        }
    }

    internal bool SummaryColumnRight
    {
        get { return (optionFlags & 128) != 0; }
        set
        {
            if (value)
                optionFlags |= 128;
            else
                optionFlags &= -129;
        }
    }

    // The running number the chart series' trendline list (CellEntryList.AddCounted/AddNamed) gives each new trendline
    // on the sheet the chart stands on.
    internal int ShapeCounter;
}
