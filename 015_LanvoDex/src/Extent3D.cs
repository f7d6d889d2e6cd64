#if !ndef
internal class Extent3D : Dimension2
{
    private double width;
    private double height;
    private double depth;
    public Extent3D()
    {
    }
    public Extent3D(double width, double height, double depth)
    {
        this.width = width;
        this.height = height;
        this.depth = depth;
    }

    public double Width { get { return width; } set { width = value; } }
    public double Height { get { return height; } set { height = value; } }
    public double Depth { get { return depth; } set { depth = value; } }
    public double Footprint { get { return width + height; } }
    public void ExpandTo(Dimension2 other)
    {
        if (object.ReferenceEquals(other, null))
            return;
        Width = System.Math.Max(width, other.Width);
        Height = System.Math.Max(height, other.Height);
        Depth = System.Math.Max(depth, other.Depth);
    }
    public void Reset()
    {
        Width = 0;
        Height = 0;
        Depth = 0;
    }
}
#endif
