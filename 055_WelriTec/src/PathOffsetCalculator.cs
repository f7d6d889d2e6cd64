/*
 * Finds the point that lies a given fraction of the way along a figure made of polyline segments.
 * PointAtDistance visits the figure twice. The first pass, in measure mode, totals the figure's
 * length. The second, in search mode, uses the target length × fraction: VisitPoints keeps a
 * running total and interpolates inside the segment where that total reaches the target. The two
 * passes share m_length, m_isSearching and m_isFound, which ResetMeasure and StartSearch reset.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathOffsetCalculator : ElementVisitor
{
    private float m_length;
    private float m_targetLength;
    private bool m_isSearching;
    private bool m_isFound;
    private PointF m_foundPoint;

    public PathOffsetCalculator()
    {
        m_foundPoint = PointF.Empty;
    }

    public override void VisitPoints(PathSegment segment)
    {
        // Once found, any later segments are skipped so m_foundPoint is not overwritten.
        if (m_isSearching && m_isFound)
            return;

        ArrayList polyPoints = segment.GetPoints();

        if (polyPoints.Count < 2)
            return;

        for (int i = 1; i < polyPoints.Count; i++)
        {
            PointF p1 = (PointF)polyPoints[i - 1];
            PointF p2 = (PointF)polyPoints[i];
            float dis = Distance(p1, p2);
            m_length += dis;
            if (m_isSearching && m_length >= m_targetLength)
            {
                // The target lies this far from p1; for example, a running total of 3 plus a
                // segment of 4 reaches 7, and a target of 5 gives 4 - (7 - 5) = 2 from p1.
                m_foundPoint = OffsetPoint(p1, p2, dis - (m_length - m_targetLength));
                m_isFound = true;
                return;
            }
        }
    }

    public override void VisitBezier(BezierElement bezier)
    {
        // Curves are not measured, so a figure containing a Bezier throws here.
        throw new PathException("");
    }

    private float GetLength(IGeometryTarget figure)
    {
        ResetMeasure();
        ((GeometryElement)figure).Accept(this);
        float length = m_length;
        ResetMeasure();
        return length;
    }

    internal PointF PointAtDistance(IGeometryTarget figure, float fraction)
    {
        float length = GetLength(figure);
        m_targetLength = length * fraction;
        StartSearch();
        ((GeometryElement)figure).Accept(this);
        // If the target is never reached, the result keeps its earlier value: PointF.Empty at
        // first, otherwise the previous search's point.
        return m_foundPoint;
    }

    internal static PointF OffsetPoint(PointF p1, PointF p2, float pDistance)
    {
        float tmpW, tmpM, tmpN;
        tmpW = p2.Y - p1.Y;
        tmpM = p2.X - p1.X;
        tmpN = tmpW / tmpM;
        float xOffSet;
        // Vertical or zero-length step: moves along Y by the sign of the rise, so p1 == p2 returns
        // p1.
        if (tmpM == 0)
        {
            return new PointF(p1.X, p1.Y + pDistance * Math.Sign(tmpW));
        }

        // Splits the distance using the slope; for example, p1 (0,0), p2 (3,4) and a distance of 5
        // give xOffSet 3 and a point of (3,4).
        xOffSet = pDistance / (float)Math.Sqrt(1 + tmpN * tmpN);
        if (p1.X > p2.X)
        {
            xOffSet = -xOffSet;
        }

        float pRely = tmpN * xOffSet;
        return new PointF(p1.X + xOffSet, p1.Y + pRely);
    }

    internal static float Distance(PointF p1, PointF p2)
    {
        float dx = p2.X - p1.X;
        float dy = p2.Y - p1.Y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    private void ResetMeasure()
    {
        m_length = 0f;
        m_isSearching = false;
        m_isFound = false;
    }

    private void StartSearch()
    {
        m_length = 0f;
        m_isSearching = true;
        m_isFound = false;
    }
}
