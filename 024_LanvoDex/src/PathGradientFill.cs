/*
 * Stores the settings of a PathGradient brush: an Annotation used as its path, a centre point, the
 * surround and centre ColorSample values, and a focus point. Every property is plain get/set
 * storage without validation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PathGradientFill : BlendSpec {
    private Annotation path;
    private PointF centerPoint;
    private ColorSample[] surroundColors;
    private ColorSample centerColor;
    private PointF focusPoint;

    public PathGradientFill(Annotation path, PointF centerPoint) : base(PsBrushType.PathGradient) {
        Path = path;
        CenterPoint = centerPoint;
        // Passes WrapMode.Clamp to the base rcv call at construction, so a new fill always starts
        // with that setting.
        rcv(WrapMode.Clamp);
    }

    public Annotation Path {
        get {
            return path;
        }
        set {
            path = value;
        }
    }

    public PointF CenterPoint {
        get {
            return centerPoint;
        }
        set {
            centerPoint = value;
        }
    }

    /// <summary>
    /// Null until assigned. The setter keeps the caller's array reference, so later changes to that
    /// array show through here.
    /// </summary>
    public ColorSample[] SurroundColors {
        get {
            return surroundColors;
        }
        set {
            surroundColors = value;
        }
    }

    public ColorSample CenterColor {
        get {
            return centerColor;
        }
        set {
            centerColor = value;
        }
    }

    public PointF FocusPoint {
        get {
            return focusPoint;
        }
        set {
            focusPoint = value;
        }
    }
}
