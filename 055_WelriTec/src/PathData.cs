/*
 * Holds one path's data: whether it is closed, a segment count, separate x and y coordinate
 * arrays, and an array of points. Each value is read and written through a pair of same-named
 * methods, and the constructor sets all five through the writers. Arrays are stored by reference
 * with no copy, so later changes by the caller show through. No check ties the segment count or
 * the array lengths to each other.
 */
using System.Drawing.Drawing2D;

internal class PathData
{
    private bool isClosed;
   
    private int segments;
   
    private float[] xValues;
   
    private float[] yValues;
   
    private System.Drawing.PointF[] points;
 
    internal PathData( bool closed , int segmentCount ,  float[] xs ,  float[]  ys ,  System.Drawing.PointF[] pathPoints)
    {
        this.IsClosed(closed);
        this.Segments(segmentCount);
        this.XValues(xs);
        this.YValues(ys);
        this.Points(pathPoints);
    }
   
    /// <summary>
    /// Gives an open path with zero segments and all three arrays null, so callers must check for
    /// null before reading them.
    /// </summary>
    internal static PathData CreateEmpty()
    {
        return new PathData( false , 0 , null,null , null);
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsClosed()
    {
        return isClosed;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    internal void IsClosed(bool closed)
    {
        isClosed = closed;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    internal int Segments()
    {
        return segments;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    internal void Segments(int segmentCount)
    {
        segments = segmentCount;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal float[] XValues()
    {
        return xValues;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    internal void XValues(float [] xs)
    {
        xValues = xs;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal float[] YValues()
    {
        return yValues;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal void YValues(float[] ys )
    {
        yValues = ys;
    }
 
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.PointF[] Points()
    {
        return points;
    }
   
    [System.Runtime.CompilerServices.SpecialName]
    internal void Points( System.Drawing.PointF[] pathPoints)
    {
        points = pathPoints;
    }
}
