/*
 * Draws a block-arc shape for a diagram element. Draw turns the element's adjustment list into an
 * angle and thickness pair. It builds a ShapeGeometry from the fixed vertex, segment, formula and
 * connection tables that the static constructor fills in. It then hands that geometry to a
 * ShapeRenderer6 of kind BlockArc, together with the element's bounds, spacing, handle colour and
 * rotation. The pair is kept in an instance field, so it carries over between calls when the
 * element has no adjustments, and the canvas smoothing mode is switched to antialiasing for the
 * render and put back afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape2 : ElementRenderer
{
    /// <summary>
    /// Equals int.MinValue; the large negative entries in Vertices and ConnectionSites are this
    /// value plus a small offset, for example -2147483644 is FormulaBase + 4.
    /// </summary>
    internal const int FormulaBase = -2147483648;

    /// <summary>
    /// Draw matches these codes against each adjustment's Code, and 327 and 328 also appear as
    /// operands in Formulas. Adjust3Id is only recognised as the second of two adjustments, and its
    /// value is never read.
    /// </summary>
    private const int Adjust1Id = 327;
    private const int Adjust2Id = 328;
    private const int Adjust3Id = 329;

    private const int DefaultAngle = 11796480;
    private const int DefaultThickness = 5400;

    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionSites;
    private static readonly ShapeGuide[] Formulas;

    /// <summary>
    /// Angle first, then thickness, in the order ShapeGeometry receives them. The array is replaced
    /// only when the element has at least one adjustment, so an element with none reuses whatever
    /// the last Draw on this instance stored, starting from the defaults.
    /// </summary>
    private int[] adjustValues = new int[] { DefaultAngle, DefaultThickness };

    internal ArrowShape2(Canvas context, float offsetX, float offsetY, DiagramShape shape)
        : base(context, offsetX, offsetY, shape)
    {
    }

    internal override void Draw()
    {
        // Casting truncates fractional positions and sizes, so an X of 10.7 draws at 10; the same
        // integers feed both the bounds rectangle and the renderer.
        int x = (int)element.X();
        int y = (int)element.Y();
        int width = (int)element.Width();
        int height = (int)element.Height();
        RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);

        // The current mode is saved here so it can be restored once rendering finishes.
        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        ArrayList adjustments = element.Parameters.Items;
        if (adjustments.Count > 0)
        {
            int angle = 0;
            int thickness = 0;
            // A single adjustment with an unknown code, or two adjustments in an unmatched order,
            // leave both values at zero rather than the defaults; three or more adjustments take
            // the default branch and their contents are ignored.
            switch (adjustments.Count)
            {
                case 1:
                {
                    PathToken first = (PathToken)adjustments[0];
                    if (first.Code == Adjust1Id)
                    {
                        // Convert.ToInt32 throws if the value cannot be converted, and rounds
                        // fractional numbers to the nearest integer.
                        angle = Convert.ToInt32(first.Value);
                        thickness = DefaultThickness;
                    }
                    else if (first.Code == Adjust2Id)
                    {
                        angle = DefaultAngle;
                        thickness = Convert.ToInt32(first.Value);
                    }
                    break;
                }
                case 2:
                {
                    PathToken first = (PathToken)adjustments[0];
                    PathToken second = (PathToken)adjustments[1];
                    if (first.Code == Adjust1Id && second.Code == Adjust2Id)
                    {
                        angle = Convert.ToInt32(first.Value);
                        thickness = Convert.ToInt32(second.Value);
                    }
                    else if (first.Code == Adjust1Id && second.Code == Adjust3Id)
                    {
                        angle = Convert.ToInt32(first.Value);
                        thickness = DefaultThickness;
                    }
                    else if (first.Code == Adjust2Id && second.Code == Adjust3Id)
                    {
                        // Here the first adjustment carries the thickness: codes 328 then 329 with
                        // a first value of 3000 give angle DefaultAngle and thickness 3000.
                        angle = DefaultAngle;
                        thickness = Convert.ToInt32(first.Value);
                    }
                    break;
                }
                default:
                    angle = DefaultAngle;
                    thickness = DefaultThickness;
                    break;
            }
            adjustValues = new int[] { angle, thickness };
        }

        // Both int.MinValue arguments equal FormulaBase, and no path-pair array is supplied.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, (PointPair[])null, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);

        // White is applied only when the handles are empty, and before their colour is read into
        // the renderer below, so an explicitly set colour is kept.
        if (element.Handles().IsEmpty())
        {
            element.Handles().SetColor(Color.White);
        }

        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.BlockArc, x, y, width, height, element.Spacing().GetWidth(), element.Spacing().GetColor(), element.Handles().GetColor(), geometry);
        // Rotation is assigned before Render so the drawing uses it; the saved smoothing mode is
        // restored only after Render returns.
        renderer.AssignAngle((float)element.Angle());
        renderer.Render(canvas, element, bounds);
        canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Fills the shared geometry tables once for the type; every instance and every Draw passes
    /// these same arrays to ShapeGeometry.
    /// </summary>
    static ArrowShape2()
    {
        Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(-2147483644, -2147483645),
            new Point(-2147483646, -2147483645),
            new Point(-2147483643, -2147483643),
            new Point(-2147483642, -2147483642),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483645),
            new Point(0, 0),
            new Point(21600, 21600)
        };
        SegmentInfo = new ushort[] { 41988, 42244, 24576, 32768 };
        ConnectionSites = new Point[]
        {
            new Point(10800, -2147483633),
            new Point(-2147483636, -2147483635),
            new Point(10800, -2147483632),
            new Point(-2147483634, -2147483635)
        };
        // Seventeen guides; the operands 327 and 328 match Adjust1Id and Adjust2Id.
        Formulas = new ShapeGuide[]
        {
            new ShapeGuide(16394, 10800, 327, 0),
            new ShapeGuide(16393, 10800, 327, 0),
            new ShapeGuide(8192, 1024, 10800, 0),
            new ShapeGuide(8192, 1025, 10800, 0),
            new ShapeGuide(32768, 21600, 0, 1026),
            new ShapeGuide(32768, 10800, 0, 328),
            new ShapeGuide(16384, 10800, 328, 0),
            new ShapeGuide(24586, 1029, 327, 0),
            new ShapeGuide(24585, 1029, 327, 0),
            new ShapeGuide(24586, 1035, 327, 0),
            new ShapeGuide(24585, 1035, 327, 0),
            new ShapeGuide(16386, 10800, 328, 0),
            new ShapeGuide(8192, 1033, 10800, 0),
            new ShapeGuide(8192, 1034, 10800, 0),
            new ShapeGuide(32768, 21600, 0, 1036),
            new ShapeGuide(8198, 1024, 21600, 0),
            new ShapeGuide(57350, 1024, 1030, 1029)
        };
    }
}
