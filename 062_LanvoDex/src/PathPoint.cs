/*
 * A single path point that can be shifted, mapped through a TransformMatrix2 and copied, and that
 * carries a TokenRuleCollection tag.
 */
using System;

internal class PathPoint : ICloneableSink
{

    private double x;
    private double y;

    TokenRuleCollection _flatness;


    public PathPoint(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double X
    {
        get { return x; }
        set { x = value; }
    }

    public double Y
    {
        get { return y; }
        set { y = value; }
    }

    /// <summary>
    /// Returns the tag given to SetPoint; Copy and Clone make new points without it.
    /// </summary>
    public TokenRuleCollection Point()
    {
        return _flatness;
    }

    public void SetPoint(TokenRuleCollection value)
    {
        _flatness = value;
    }

    public ICloneableSink Copy()
    {
        return new PathPoint(x, y);
    }

    public void MoveTo(double px, double py)
    {
        x += px;
        y += py;

    }

    /// <summary>
    /// Overwrites x and y with the mapped values, e.g. identity with E=5 turns (1,1) into (6,1).
    /// </summary>
    public void Add(TransformMatrix2 m)
    {
        m.TransformPoint(x, y, out x, out y);
    }

    #region ICloneable Members

    public object Clone()
    {
        return new PathPoint(x, y);
    }

    #endregion
}
