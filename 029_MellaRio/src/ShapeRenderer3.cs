/*
 * Renders a shape through a ShapeRenderer9 of kind BlockArc. Render turns the shape's adjust
 * tokens into a two-value adjust array and combines it with static vertex, segment, guide and
 * text-rectangle tables to build a PathGeometry2. It then draws that geometry with the shape's
 * rotation, under anti-aliasing, and restores the canvas smoothing mode afterwards. The adjust
 * array is per-instance state that persists between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer3 : ShapeRenderer4
{
    /// <summary>
    /// Equals int.MinValue and is passed in two argument positions of PathGeometry2.
    /// </summary>
    internal const int UnsetValue = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] TextRectangles;
    private static readonly ShapeGuide[] Guides;
    /// <summary>
    /// Starts at the same defaults Render falls back to. Render replaces this array only when the
    /// shape has tokens, so with no tokens an instance keeps the array that an earlier call stored.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        11796480,
        5400
    };

    internal ShapeRenderer3(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        // Position and size are truncated to whole units before they are used for both the
        // geometry and the rectangle r.
        int x = (int)this.Shape.getX();
        int y = (int)this.Shape.getY();
        int width = (int)this.Shape.getWidth();
        int height = (int)this.Shape.getHeight();
        RectangleF r = new RectangleF((float)x, (float)y, (float)width, (float)height);
        // The previous mode is saved here and set back on the canvas after Draw.
        SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        int startAngle = 11796480;
        int thickness = 5400;
        // Code 327 supplies the first adjust value and 328 the second; a pair is matched only in
        // ascending code order.
        if (this.Shape.canvas.Tokens.Count > 0)
        {
            switch (this.Shape.canvas.Tokens.Count)
            {
                case 1:
                    if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327)
                    {
                        startAngle = Convert.ToInt32(((PathToken)this.Shape.canvas.Tokens[0]).Value);
                        thickness = 5400;
                    }
                    else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 328)
                    {
                        startAngle = 11796480;
                        thickness = Convert.ToInt32(((PathToken)this.Shape.canvas.Tokens[0]).Value);
                    }
                    // An unmatched single code, or an unmatched pair, leaves both values at their
                    // defaults, and those are stored.
                    break;
                case 2:
                    if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 328)
                    {
                        startAngle = Convert.ToInt32(((PathToken)this.Shape.canvas.Tokens[0]).Value);
                        thickness = Convert.ToInt32(((PathToken)this.Shape.canvas.Tokens[1]).Value);
                    }
                    else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 329)
                    {
                        startAngle = Convert.ToInt32(((PathToken)this.Shape.canvas.Tokens[0]).Value);
                        thickness = 5400;
                    }
                    else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 328 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 329)
                    {
                        startAngle = 11796480;
                        thickness = Convert.ToInt32(((PathToken)this.Shape.canvas.Tokens[0]).Value);
                    }
                    break;
                // Three or more tokens are not inspected and reset both values to the defaults.
                default:
                    startAngle = 11796480;
                    thickness = 5400;
                    break;
            }
            this.adjustValues = new int[] { startAngle, thickness };
        }
        // The static tables are shared by every instance, and only adjustValues differs from one
        // call to the next. The two 21600 arguments match the 0 and 21600 corner points in
        // Vertices; on that scale the default 5400 is a quarter of the extent.
        PathGeometry2 geometry = new PathGeometry2(ShapeRenderer3.Vertices, ShapeRenderer3.Segments, ShapeRenderer3.Guides, this.adjustValues, null, 21600, 21600, UnsetValue, UnsetValue, ShapeRenderer3.TextRectangles);
        // With a fill, the outline color is set to white on the shape's own selection handler. The
        // change outlasts this call, and it is the color ShapeRenderer9 receives.
        if (this.Shape.getSelectionHandler().HasFill())
        {
            this.Shape.getSelectionHandler().OutlineColor = Color.White;
        }
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BlockArc, x, y, width, height, this.Shape.arxi().avif(), this.Shape.arxi().avij(), this.Shape.getSelectionHandler().OutlineColor, geometry);
        // Rotation is set before Draw so the geometry is drawn at the shape's angle.
        renderer.Rotation = this.Shape.getAngle();
        renderer.Draw(this.Canvas, this.Shape, r);
        this.Canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Builds the four shared tables once for the type. Guides refers to codes 327 and 328, the
    /// same codes Render reads from the tokens.
    /// </summary>
    static ShapeRenderer3()
    {
        ShapeRenderer3.Vertices = new Point[]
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
        ShapeRenderer3.Segments = new ushort[]
        {
            41988,
            42244,
            24576,
            32768
        };
        ShapeRenderer3.TextRectangles = new Point[]
        {
            new Point(10800, -2147483633),
            new Point(-2147483636, -2147483635),
            new Point(10800, -2147483632),
            new Point(-2147483634, -2147483635)
        };
        ShapeRenderer3.Guides = new ShapeGuide[]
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
