/// <summary>
/// Reports one fixed width for any sequence; GetDash builds a box with that line width and scales
/// the source's Left and Right by the new box's length over the source's, using zero for a
/// zero-length source.
/// </summary>
internal class ScaleOperation : IMetricProvider
{
    private readonly double width;

    public ScaleOperation(double width)
    {
        this.width = width;
    }

    public double GetLineW(ItemSequence sequence)
    {
        return this.width;
    }

    public IRectangle4 GetDash(IRectangle4 source)
    {
        LayoutBox2 box = new LayoutBox2();
        box.SetLineWidth(this.width);
        double num = 0.0;
        if (source.Length() != 0.0)
        {
            num = box.Length() / source.Length();
        }
        box.Length(source.Left() * num);
        box.Right(source.Right() * num);
        return box;
    }
}
