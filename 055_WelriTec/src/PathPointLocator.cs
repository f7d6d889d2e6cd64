/*
 * Finds the point a given fraction of the way along a path by visiting the path twice. The first
 * pass sums the segment lengths. The second pass stops at the segment where the running total
 * reaches the target and places the point inside that segment. Both passes share the length and
 * flag fields, which PointAtDistance resets before each pass.
 */
using System;
using System.Collections;
using System.Drawing;

class PathPointLocator : PathVisitor
{
    #region Fields
    private float m_previousLength;
    private float m_targetLength;
    private bool m_isSearching;
    private bool m_isFound;

    PointF _nextPoint;
    #endregion
    #region Methods

    public override void LocatePoint(PointSequence sequence)
    {
        // Once the point is found, later sequences in the same pass are skipped, so the result is
        // not overwritten.
        if (m_isSearching && m_isFound)
            return;

        ArrayList _points = sequence.GetPoints();
        if (_points.Count < 2)
            return;

        for (int i = 1; i < _points.Count; i++)
        {
            PointF p1 = (PointF)_points[i - 1];
            PointF p = (PointF)_points[i];
            float length = GetDistance(p1, p);
            m_previousLength += length;

            // Segments of length 3 and 4 with a target of 5 give a total of 7 at the second
            // segment, so the point lies 4 - (7 - 5) = 2 along it.
            if (m_isSearching && m_previousLength >= m_targetLength)
            {
                _nextPoint = OffsetPointPerpendicular(p1, p, length - (m_previousLength - m_targetLength));
                m_isFound = true;
                return;
            }
        }
    }

    public override void RejectElement(BezierSegment2 bezier)
    {
        throw new UnsupportedElementException("");
    }

    private float MeasureLength(ShapePath path)
    {
        ResetMeasure();
        ((IAcceptable)path).Accept(this);
        float totalLength = m_previousLength;
        ResetMeasure();
        return totalLength;
    }

    internal PointF PointAtDistance(ShapePath path, float fraction)
    {
        float totalLength = MeasureLength(path);
        // A fraction of 0.5 on a path of total length 10 targets 5. If no segment reaches the
        // target, _nextPoint keeps its earlier value, which is PointF.Empty on a new instance.
        m_targetLength = totalLength * fraction;
        StartSearch();
        ((IAcceptable)path).Accept(this);
        return _nextPoint;
    }

    #endregion
    #region Utility Methods

    /// <summary>
    /// Returns the point that lies distanceOnLine from u, heading toward v. A vertical segment
    /// takes the separate branch.
    /// </summary>
    internal static PointF OffsetPointPerpendicular(PointF u, PointF v, float distanceOnLine)
    {
        float dy = v.Y - u.Y;
        float dx = v.X - u.X;
        float s = dy / dx;    //get the slope of the line

        if (dx == 0f)
            return new PointF(u.X, u.Y + distanceOnLine * Math.Sign(dy));

        // Dividing by sqrt(1 + s²) gives the x-part of the distance; slope 1 and distance √2 give
        // px = 1.
        float px = distanceOnLine / (float)Math.Sqrt(1f + s * s);
        if (u.X > v.X)
            px = -px;

        float py = s * px;
        return new PointF(u.X + px, u.Y + py);
    }

    /// <summary>
    /// Calculate the distance between two points.
    /// </summary>
    /// <param name="p1">Point 1</param>
    /// <param name="p2">Point 2</param>
    /// <returns>The distance between points 1 and 2</returns>
    internal static float GetDistance(PointF p1, PointF p2)
    {
        float a = p2.X - p1.X;
        float b = p2.Y - p1.Y;
        return (float)Math.Sqrt((a * a) + (b * b));
    }

    private void ResetMeasure()
    {
        m_previousLength = 0f;
        m_isSearching = false;
        m_isFound = false;
    }

    private void StartSearch()
    {
        m_previousLength = 0f;
        m_isSearching = true;
        m_isFound = false;
    }

    #endregion

    #region Constructor
    public PathPointLocator()
    {
        _nextPoint = System.Drawing.PointF.Empty;
    }
    #endregion
}
