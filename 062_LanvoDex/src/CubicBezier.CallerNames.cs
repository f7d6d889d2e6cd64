// The 015 member names (CubicBezier3, an alias of CubicBezier) that compiled callers use on the cubic Bezier segment, each onto the 062 member that holds the same point.
using System.Drawing;

internal partial struct CubicBezier
{
    // 015 ArcBezierBuilder/QuadrilateralShape/PageScaler/XpsBoundsVisitor/BezierBoundsCalculator: the start point.
    public PointF Start
    {
        get { return StartPoint; }
        set { StartPoint = value; }
    }

    public PointF Control1
    {
        get { return FirstControl; }
        set { FirstControl = value; }
    }

    public PointF Control2
    {
        get { return SecondControl; }
        set { SecondControl = value; }
    }

    public PointF End
    {
        get { return EndPoint; }
        set { EndPoint = value; }
    }
}
