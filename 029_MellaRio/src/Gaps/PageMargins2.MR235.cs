// Written from its callers (session 30, MR235): the chart sheet's print setup, which SheetModel makes on demand as
// PrintSetup and writes in WritePageSetup (MS-XLS Header 20, Footer 21, HCenter 131, VCenter 132, LeftMargin 38 ..
// BottomMargin 41, the printer data, Setup 161). Declared nowhere under this name (the worksheet's PageSetup2 is over
// Worksheet2). A margin below zero is not written; Initialize gives the margins PageSetup2 starts with.
internal class PageMargins2
{
    private SheetContext document;

    internal string header;

    internal string footer;

    private bool centerHorizontally;

    private bool centerVertically;

    private double leftMargin = -1d;

    private double rightMargin = -1d;

    private double topMargin = -1d;

    private double bottomMargin = -1d;

    private byte[] printerData;

    private byte[] setupData;

    private SheetContext2 pageBreaks;

    internal PageMargins2(SheetContext document)
    {
        this.document = document;
    }

    internal void Initialize()
    {
        leftMargin = 0.75;
        rightMargin = 0.75;
        topMargin = 1d;
        bottomMargin = 1d;
    }

    internal bool CenterHorizontally
    {
        get { return centerHorizontally; }
        set { centerHorizontally = value; }
    }

    internal bool CenterVertically
    {
        get { return centerVertically; }
        set { centerVertically = value; }
    }

    internal double LeftMargin
    {
        get { return leftMargin; }
        set { leftMargin = value; }
    }

    internal double RightMargin
    {
        get { return rightMargin; }
        set { rightMargin = value; }
    }

    internal double TopMargin
    {
        get { return topMargin; }
        set { topMargin = value; }
    }

    internal double BottomMargin
    {
        get { return bottomMargin; }
        set { bottomMargin = value; }
    }

    internal double LeftMarginValue
    {
        get { return leftMargin; }
    }

    internal double RightMarginValue
    {
        get { return rightMargin; }
    }

    internal double TopMarginValue
    {
        get { return topMargin; }
    }

    internal double BottomMarginValue
    {
        get { return bottomMargin; }
    }

    internal byte[] PrinterData
    {
        get { return printerData; }
        set { printerData = value; }
    }

    internal byte[] SetupData
    {
        get { return setupData; }
        set { setupData = value; }
    }

    internal SheetContext2 PageBreaks
    {
        get { return pageBreaks; }
        set { pageBreaks = value; }
    }
}
