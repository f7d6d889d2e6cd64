/*
 * Holds the settings of a path-gradient brush: the path, the centre point, the centre and
 * surrounding colours, and the focus scales. The constructor sets the brush type to PathGradient
 * and calls qfo with WrapMode.Clamp. Every property stores and returns its value as given, with no
 * checks. The SurroundColors setter keeps the caller's array reference.
 */
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;

#pragma warning disable 1591
internal partial class PathGradientBrush2 : BrushBase
{
    public PathGradientBrush2(SlicePath path, PointF centerPoint) : base(PsBrushType.PathGradient)
    {
        // The Transform property holds the SlicePath passed in as path.
        this.Transform = path;
        this.CenterPoint = centerPoint;
        this.qfo(WrapMode.Clamp);
    }

    public SlicePath Transform
    {
        get
        {
            return this.transform;
        }
        set
        {
            this.transform = value;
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

    public GradientColor[] SurroundColors
    {
        get
        {
            return this.surroundColors;
        }
        set
        {
            this.surroundColors = value;
        }
    }

    public GradientColor CenterColor
    {
        get
        {
            return this.centerColor;
        }
        set
        {
            this.centerColor = value;
        }
    }

    public PointF FocusScales
    {
        get
        {
            return this.focusScales;
        }
        set
        {
            this.focusScales = value;
        }
    }
}
#pragma warning restore 1591
