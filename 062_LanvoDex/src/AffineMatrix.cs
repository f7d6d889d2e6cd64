// The cubic curve element of 062's glyph path (ICloneableSink): class BezierSink (the name AffineMatrix is the 015 matrix the compiled 015 callers mean; LanvoDex.PdfCore.props).
using System;

internal class BezierSink : ICloneableSink
{

    /// <summary>
    /// The three points as x/y pairs; MoveTo shifts all of them, Add maps each one, and Point, Copy
    /// and Clone copy all six values.
    /// </summary>
    double x1;
    double y1;
    double x2;
    double y2;
    double x3;
    double y3;

    /// <summary>
    /// Tag is set only through SetPoint and read through Tag or the explicit ICloneableSink.Point;
    /// Point, Copy and Clone do not carry it over, so copies start with it null.
    /// </summary>
    TokenRuleCollection _flatness;


    public BezierSink(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        this.x1 = x1;
        this.y1 = y1;
        this.x2 = x2;
        this.y2 = y2;
        this.x3 = x3;
        this.y3 = y3;
    }

    /// <summary>
    /// M11, M12, M21, M22, Dx and Dy read and write x1, y1, x2, y2, x3 and y3 in that order.
    /// </summary>
    public double M11
    {
        get { return x1; }
        set { x1 = value; }
    }

    public double M12
    {
        get { return y1; }
        set { y1 = value; }
    }

    public double M21
    {
        get { return x2; }
        set { x2 = value; }
    }

    public double M22
    {
        get { return y2; }
        set { y2 = value; }
    }

    public double Dx
    {
        get { return x3; }
        set { x3 = value; }
    }

    public double Dy
    {
        get { return y3; }
        set { y3 = value; }
    }

    public ICloneableSink Point()
    {
        return new BezierSink(x1, y1, x2, y2, x3, y3);
    }

    ICloneableSink ICloneableSink.Copy()
    {
        return this.Point();
    }

    #region PathOperation Members

    /// <summary>
    /// Moves all three points by the same offset, e.g. (1,2),(3,4),(5,6) moved by (10,0) gives
    /// (11,2),(13,4),(15,6).
    /// </summary>
    public void MoveTo(double px, double py)
    {
        x1 += px;
        y1 += py;
        x2 += px;
        y2 += py;
        x3 += px;
        y3 += py;

    }

    /// <summary>
    /// TransformPoint takes x and y by value before it writes the out fields, so each point is
    /// mapped from its own old coordinates.
    /// </summary>
    public void Add(TransformMatrix2 m)
    {
        m.TransformPoint(x1, y1, out x1, out y1);
        m.TransformPoint(x2, y2, out x2, out y2);
        m.TransformPoint(x3, y3, out x3, out y3);
    }

    public TokenRuleCollection Tag
    {
        get { return _flatness; }
    }

    TokenRuleCollection ICloneableSink.Point()
    {
        return this.Tag;
    }

    public void SetPoint(TokenRuleCollection value)
    {
        _flatness = value;
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
        return new BezierSink(x1, y1, x2, y2, x3, y3);
    }

    #endregion

}
