/// <summary>
/// Holds a brush and a visitor as plain read-write properties, with no checks or defaults.
/// </summary>
internal class AxisGroup
{
    private BaseBrush format;
    private IVisitor labelStyle;

    public BaseBrush Format
    {
        get { return format; }
        set { format = value; }
    }

    public IVisitor LabelStyle
    {
        get { return labelStyle; }
        set { labelStyle = value; }
    }
}
