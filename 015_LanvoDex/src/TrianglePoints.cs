/// <summary>
/// Holds three movable vertices and a Tag. Offset shifts all of them by the same amount and
/// Transform maps each through an AffineMatrix in place. Duplicate and Clone copy only the six
/// coordinates, leaving the new Tag null.
/// </summary>
internal class TrianglePoints : EntryItem
{
    double x1;

    double x2;

    double x3;

    double y1;

    double y2;

    double y3;

    TokenRuleCollection tag;

    /// <summary>
    /// Arguments go vertex by vertex, x then y, unlike the field order.
    /// </summary>
    public TrianglePoints(double x1, double y1, double x2, double y2, double x3,
        double y3)
    {
        this.x1 = x1;
        this.y1 = y1;
        this.x2 = x2;
        this.y2 = y2;
        this.x3 = x3;
        this.y3 = y3;
    }

    public double X1
    {
        get { return x1; }
        set { x1 = value; }
    }

    public double Y1
    {
        get { return y1; }
        set { y1 = value; }
    }

    public double X2
    {
        get { return x2; }
        set { x2 = value; }
    }

    public double Y2
    {
        get { return y2; }
        set { y2 = value; }
    }

    public double X3
    {
        get { return x3; }
        set { x3 = value; }
    }

    public double Y3
    {
        get { return y3; }
        set { y3 = value; }
    }

    public EntryItem Duplicate()
    {
        return new TrianglePoints(this.x1, this.y1, this.x2, this.y2, this.x3,
            this.y3);
    }

    /// <summary>
    /// Example: Offset(1, -2) moves (0, 0), (4, 0), (0, 3) to (1, -2), (5, -2), (1, 1).
    /// </summary>
    public void Offset(double dx, double dy)
    {
        x1 += dx;
        y1 += dy;
        x2 += dx;
        y2 += dy;
        x3 += dx;
        y3 += dy;
    }

    public void Transform(AffineMatrix mat)
    {
        // Inputs are passed by value, so each vertex is read whole before its fields are
        // overwritten.
        mat.Transform(x1, y1, out x1, out y1);
        mat.Transform(x2, y2, out x2, out y2);
        mat.Transform(x3, y3, out x3, out y3);
    }

    public TokenRuleCollection Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public object Clone()
    {
        return new TrianglePoints(this.x1, this.y1, this.x2, this.y2, this.x3,
            this.y3);
    }
}
