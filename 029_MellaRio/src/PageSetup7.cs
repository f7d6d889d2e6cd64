/// <summary>
/// Holds page layout settings (four margins, a paper size and an orientation) and stores each
/// margin as an integer that the accessor pairs convert to and from doubles. Top and bottom margins
/// are scaled by SpreadsheetConstants.EmusPerPoint, while left and right use a fixed factor of
/// 1000, so the two pairs are stored in different units. CopyFrom overwrites every field with the
/// values from another instance.
/// </summary>
internal class PageSetup7
{
    private DashKind orientation = (DashKind)7;
    /// <summary>
    /// The default of 100000 reads back through LeftMargin and RightMargin as 100.0, while the top
    /// and bottom margins start at 0.
    /// </summary>
    private int leftMargin = 100000;
    private int rightMargin = 100000;
    private int topMargin;
    private int bottomMargin;
    private PaperSize2 paperSize;
    [System.Runtime.CompilerServices.SpecialName]
    public double TopMargin()
    {
        return (double)this.topMargin / SpreadsheetConstants.EmusPerPoint;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void TopMargin(double value)
    {
        // Adding 0.5 before the int cast rounds non-negative values to the nearest unit. The cast
        // truncates toward zero, so negative inputs round differently, and results outside int
        // range cannot be stored.
        this.topMargin = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double BottomMargin()
    {
        return (double)this.bottomMargin / SpreadsheetConstants.EmusPerPoint;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void BottomMargin(double value)
    {
        this.bottomMargin = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double LeftMargin()
    {
        return (double)this.leftMargin / 1000.0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LeftMargin(double value)
    {
        // Example: 0.75 becomes (int)750.5 = 750, which reads back as 0.75, but 0.0004 becomes
        // (int)0.9 = 0 and is lost.
        this.leftMargin = (int)(value * 1000.0 + 0.5);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double RightMargin()
    {
        return (double)this.rightMargin / 1000.0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void RightMargin(double value)
    {
        this.rightMargin = (int)(value * 1000.0 + 0.5);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PaperSize2 PaperSize()
    {
        return this.paperSize;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void PaperSize(PaperSize2 value)
    {
        this.paperSize = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DashKind Orientation()
    {
        return this.orientation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Orientation(DashKind value)
    {
        this.orientation = value;
    }
    internal void CopyFrom(PageSetup7 source)
    {
        this.topMargin = source.topMargin;
        this.leftMargin = source.leftMargin;
        this.bottomMargin = source.bottomMargin;
        this.rightMargin = source.rightMargin;
        this.paperSize = source.paperSize;
        this.orientation = source.orientation;
    }
}
