/*
 * Holds a mutable 2D point and an optional ContentPart2 reference. Location returns the reference
 * that Target stores. Translate adds offsets in place, and Transform hands the coordinates to the
 * matrix's ujl, which writes the results back into the same fields. Copy and Clone both build a
 * new point from the coordinates only.
 */
using System;

internal class Point2D : ICloneablePoint
{
    private double pointX;
    private double pointY;
    private ContentPart2 target;

    public Point2D(double x, double y)
    {
        pointX = x;
        pointY = y;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double X()
    {
        return pointX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void X(double value)
    {
        pointX = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Y()
    {
        return pointY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Y(double value)
    {
        pointY = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ContentPart2 Location()
    {
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Target(ContentPart2 value)
    {
        target = value;
    }

    /// <summary>
    /// The copy gets the same coordinates, but its target reference stays null.
    /// </summary>
    public ICloneablePoint Copy()
    {
        return new Point2D(pointX, pointY);
    }


    /// <summary>
    /// move to new location
    /// </summary>
    /// <param name="offsetX"> x translation</param>
    /// <param name="offsetY"> y translation</param>
    public void Translate(double offsetX, double offsetY)
    {
        pointX += offsetX;
        pointY += offsetY;
    }

    /// <summary>
    /// Applies Matrix transformation to this point
    /// </summary>
    /// <param name="source">transformation matrix</param>
    public void Transform(AffineMatrix2 source)
    {
        // The fields are read as inputs and then serve as the out targets, so the point is
        // overwritten in place and no new object is made.
        source.ujl(pointX, pointY,
            out pointX, out pointY);
    }

    #region ICloneable Members

    public object Clone()
    {
        return new Point2D(pointX, pointY);
    }

    #endregion
}
