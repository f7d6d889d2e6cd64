/// <summary>
/// Stores width and height as integers scaled by UnitScale.aryp, and left and top as integers in
/// thousandths, along with an anchor and a placement. Each numeric setter rounds by adding 0.5
/// before truncating, and each getter divides back by the same scale. CopyFrom copies all six
/// fields.
/// </summary>
internal class ObjectLayout
{
    private int width;
    private int height;
    /// <summary>
    /// Left and top start at 100000, which GetLeft and GetTop read back as 100.0.
    /// </summary>
    private int left = 100000;
    private int top = 100000;
    private AnchorKind anchor;
    private AlignmentKind3 placement = AlignmentKind3.Default;

    internal void CopyFrom(ObjectLayout A_0)
    {
        this.width = A_0.width;
        this.left = A_0.left;
        this.height = A_0.height;
        this.top = A_0.top;
        this.anchor = A_0.anchor;
        this.placement = A_0.placement;
    }

    public double GetWidth()
    {
        return this.width / UnitScale.aryp;
    }

    public void SetWidth(double value)
    {
        this.width = (int) ((value * UnitScale.aryp) + 0.5);
    }

    public double GetHeight()
    {
        return this.height / UnitScale.aryp;
    }

    public void SetHeight(double value)
    {
        this.height = (int) ((value * UnitScale.aryp) + 0.5);
    }

    public double GetLeft()
    {
        return (((double) this.left) / 1000.0);
    }

    public void SetLeft(double value)
    {
        // For example, SetLeft(1.2345) stores (int)(1234.5+0.5) = 1235, so GetLeft returns 1.235.
        // For negative values the cast truncates toward zero: -0.0017 stores (int)(-1.7+0.5) = -1.
        this.left = (int) ((value * 1000.0) + 0.5);
    }

    public double GetTop()
    {
        return (((double) this.top) / 1000.0);
    }

    public void SetTop(double value)
    {
        this.top = (int) ((value * 1000.0) + 0.5);
    }

    public AnchorKind GetAnchor()
    {
        return this.anchor;
    }

    public void SetAnchor(AnchorKind value)
    {
        this.anchor = value;
    }

    public AlignmentKind3 GetPlacement()
    {
        return this.placement;
    }

    public void SetPlacement(AlignmentKind3 value)
    {
        this.placement = value;
    }
}
