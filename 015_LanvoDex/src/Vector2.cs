internal class Vector2 : EntryItem
{
    private double x;
    private double y;
    private TokenRuleCollection tag;

    public Vector2(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double X
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }
    public double Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }
    public TokenRuleCollection Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }
    public EntryItem Duplicate()
    {
        return new Vector2(x, y);
    }
    public void Offset(double dx, double dy)
    {
        x += dx;
        y += dy;
    }
    public void Transform(AffineMatrix matrix)
    {
        matrix.Transform(x, y, out x, out y);
    }
    public object Clone()
    {
        return new Vector2(x, y);
    }
}
