/// <summary>
/// A mutable point that also carries a TokenRuleCollection, set with SetPoint and read back through
/// Point. MoveTo adds the deltas, so (1,2) moved by (3,-1) becomes (4,1). Add replaces both
/// coordinates with the output of matrix.TransformPoint. Copy and Clone build the new point from x
/// and y only, so the rule collection is not carried over.
/// </summary>
internal class MovablePoint : ICloneableSink
{
    private double x;
    private double y;
    private TokenRuleCollection tokenRules;

    public MovablePoint(double x, double y)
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

    public TokenRuleCollection Point
    {
        get
        {
            return tokenRules;
        }
    }

    public void SetPoint(TokenRuleCollection value)
    {
        tokenRules = value;
    }

    public ICloneableSink Copy()
    {
        return new MovablePoint(x, y);
    }

    public void MoveTo(double dx, double dy)
    {
        x += dx;
        y += dy;
    }

    public void Add(TransformMatrix2 matrix)
    {
        matrix.TransformPoint(x, y, out x, out y);
    }

    public object Clone()
    {
        return new MovablePoint(x, y);
    }
}
