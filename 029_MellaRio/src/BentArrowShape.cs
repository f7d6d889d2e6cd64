/*
 * Draws an arc shape for a diagram element from the element's AdjustData values. Draw resets the
 * canvas and switches it to antialiasing, then derives a start and end angle from up to two
 * adjustment properties. From these it builds a ShapeGeometry out of the static tables and renders
 * it with a ShapeRenderer6 of kind Arc, using the element's bounds, spacing, handle colour and
 * rotation. The angle pair is rebuilt on every call and stored in adjustValues before it is handed
 * to the geometry, and the previous smoothing mode is restored afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BentArrowShape : ElementRenderer
{
    /// <summary>
    /// Equals int.MinValue; table entries such as -2147483646 are FormulaBase + 2.
    /// </summary>
    internal const int FormulaBase = -2147483648;

    private const int Adjust1Id = 327;
    private const int Adjust2Id = 328;
    private const int Adjust3Id = 329;

    /// <summary>
    /// Used as the start angle whenever the adjustments do not supply one; the end angle has no
    /// named default and falls back to zero.
    /// </summary>
    private const int DefaultStartAngle = 17694720;

    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionSites;
    private static readonly ShapeGuide[] Formulas;

    /// <summary>
    /// Overwritten on every Draw, so these initial contents only matter before the first call.
    /// </summary>
    private int[] adjustValues = new int[] { DefaultStartAngle, 0 };

    internal BentArrowShape(Canvas context, float offsetX, float offsetY, DiagramShape shape)
        : base(context, offsetX, offsetY, shape)
    {
    }

    internal override void Draw()
    {
        int x = (int)element.X();
        int y = (int)element.Y();
        int width = (int)element.Width();
        int height = (int)element.Height();
        RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);

        // Reset runs before the smoothing mode is read, so the mode that is saved and later
        // restored is the one left after the reset.
        canvas.Reset();
        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        // Unlike the block arc, values are recomputed on every call, so an unrecognised pair of
        // adjustments gives start and end angles of zero, not the defaults.
        int startAngle = 0;
        int endAngle = 0;
        ArrayList adjustments = element.AdjustData.Values;
        // An empty list takes the default branch and gives DefaultStartAngle with zero; three or
        // more adjustments do the same, whatever they hold.
        switch (adjustments.Count)
        {
            case 1:
            {
                ShapeProperty first = (ShapeProperty)adjustments[0];
                if (first.GetId() == Adjust1Id)
                {
                    startAngle = Convert.ToInt32(first.GetValue());
                    endAngle = 0;
                }
                else if (first.GetId() == Adjust2Id)
                {
                    startAngle = DefaultStartAngle;
                    endAngle = Convert.ToInt32(first.GetValue());
                }
                else
                {
                    startAngle = DefaultStartAngle;
                    endAngle = 0;
                }
                break;
            }
            case 2:
            {
                ShapeProperty first = (ShapeProperty)adjustments[0];
                ShapeProperty second = (ShapeProperty)adjustments[1];
                if (first.GetId() == Adjust1Id && second.GetId() == Adjust2Id)
                {
                    startAngle = Convert.ToInt32(first.GetValue());
                    endAngle = Convert.ToInt32(second.GetValue());
                }
                else if (first.GetId() == Adjust1Id && second.GetId() == Adjust3Id)
                {
                    startAngle = Convert.ToInt32(first.GetValue());
                    endAngle = 0;
                }
                else if (first.GetId() == Adjust2Id && second.GetId() == Adjust3Id)
                {
                    startAngle = DefaultStartAngle;
                    endAngle = Convert.ToInt32(first.GetValue());
                }
                break;
            }
            default:
                startAngle = DefaultStartAngle;
                endAngle = 0;
                break;
        }
        adjustValues = new int[] { startAngle, endAngle };

        // The 21600 and int.MinValue arguments are fixed; only adjustValues differs between calls.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, adjustValues, (PointPair[])null, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);

        // The handle colour is passed through as it stands, with no fallback to white when the
        // handles are empty.
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.Arc, x, y, width, height, element.Spacing().GetWidth(), element.Spacing().GetColor(), element.Handles().GetColor(), geometry);
        renderer.AssignAngle((float)element.Angle());
        renderer.Render(canvas, element, bounds);
        canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Builds the shared tables once; the three ConnectionSites repeat the third, fourth and fifth
    /// vertices exactly.
    /// </summary>
    static BentArrowShape()
    {
        Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(10800, 10800),
            new Point(int.MinValue, -2147483647),
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645)
        };
        SegmentInfo = new ushort[] { 42244, 2, 24576, 32788, 42244, 32768 };
        ConnectionSites = new Point[]
        {
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(10800, 10800)
        };
        // The operands 327 and 328 match Adjust1Id and Adjust2Id, and each is used by two guides,
        // with codes 16394 and 16393.
        Formulas = new ShapeGuide[]
        {
            new ShapeGuide(16384, 10800, 1028, 0),
            new ShapeGuide(16384, 10800, 1029, 0),
            new ShapeGuide(16384, 10800, 1030, 0),
            new ShapeGuide(16384, 10800, 1031, 0),
            new ShapeGuide(16394, 10800, 327, 0),
            new ShapeGuide(16393, 10800, 327, 0),
            new ShapeGuide(16394, 10800, 328, 0),
            new ShapeGuide(16393, 10800, 328, 0)
        };
    }
}
