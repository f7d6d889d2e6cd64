/*
 * Holds the settings for a path-gradient brush: a GradientSurface boundary, a centre point,
 * surface colours, a focus colour and a focus point, each behind a plain get/set property with no
 * checks. The constructor passes the path-gradient type to the base brush, stores the boundary and
 * centre, and calls qth with WrapMode.Clamp; surface colours, focus colour and focus point stay
 * unset until assigned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
internal class PathGradientBrush2 : BrushBase
{
    private GradientSurface boundary;
    private PointF centerPoint;
    private Coordinate[] surfaceColors;
    private Coordinate focusColor;
    private PointF focusPoint;

    public PathGradientBrush2(GradientSurface A_0, PointF A_1) : base(PsBrushType.PathGradient)
    {
        this.Boundary = A_0;
        this.CenterPoint = A_1;
        qth(WrapMode.Clamp);
    }

    public GradientSurface Boundary
    {
        get
        {
            return this.boundary;
        }
        set
        {
            this.boundary = value;
        }
    }

    public PointF CenterPoint
    {
        get
        {
            return this.centerPoint;
        }
        set
        {
            this.centerPoint = value;
        }
    }

    public Coordinate[] SurfaceColors
    {
        get
        {
            return this.surfaceColors;
        }
        set
        {
            this.surfaceColors = value;
        }
    }

    public Coordinate FocusColor
    {
        get
        {
            return this.focusColor;
        }
        set
        {
            this.focusColor = value;
        }
    }

    public PointF FocusPoint
    {
        get
        {
            return this.focusPoint;
        }
        set
        {
            this.focusPoint = value;
        }
    }
}
