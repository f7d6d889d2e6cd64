/*
 * Represents a line break as a layout span: it reports the BreakLine type, has no content or
 * position, and keeps only an indent set through SetIndent, while padding and leading stay zero.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

namespace LanvoDex.Modified_srp;

internal class LineBreakSpan : ILayoutSpan
{

    /// <summary>
    /// Holds the value passed to SetIndent, which Indent and the interface GetIndent both return.
    /// </summary>
    private double height;

    public ShapeGroup2 GetContent()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Indent()
    {
        return height;
    }

    double ILayoutSpan.GetIndent()
    {
        return this.Indent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndent(double P_0)
    {
        height = P_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Padding()
    {
        return 0.0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.BreakLine;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Point2 Position()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Leading()
    {
        return 0.0;
    }

    /// <summary>
    /// Ignores its argument, so Padding keeps returning zero.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPadding(double P_0)
    {
    }
}
