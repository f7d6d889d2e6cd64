/*
 * Draws a fixed outline whose static tables are laid out in a 0..21600 coordinate square, sized to
 * the shape's bounds and driven by four adjustable integers. Render reads those integers from the
 * canvas adjustment tokens with codes 327 to 330 and keeps them in adjustValues. It then passes
 * them, with the static vertices, segment data, guides, text rectangle and connection sites, to
 * PathGeometry2. A ShapeRenderer9 draws that geometry with the shape's border, outline colour and
 * rotation, and then the base class renders the content, all with anti-aliasing switched on.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class AdjustableShape : ShapeRenderer4
{
    /// <summary>
    /// Equal to int.MinValue; the same value also appears as literals in the geometry call and the
    /// static point tables.
    /// </summary>
    internal const int MinimumValue = -2147483648;

    private static readonly Point[] vertices;

    private static readonly ushort[] segmentInfo;

    private static readonly Point[] connectionSites;

    private static readonly ShapeGuide[] guides;

    private static readonly PointPair[] textRectangles;

    /// <summary>
    /// The defaults match the fallbacks in Render. The array is replaced only when adjustments
    /// exist, so a later render with an empty list reuses the last values read.
    /// </summary>
    private int[] adjustValues = new int[]
    {
			-8280,
			24300,
			-1800,
			4050
    };
    internal AdjustableShape(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override void Render()
    {
        // Casting truncates the bounds to whole units, so an X of 10.9 becomes 10, and these ints
        // feed both the RectangleF and the renderer.
        int left = (int)this.Shape.getX();
        int top = (int)this.Shape.getY();
        int width = (int)this.Shape.getWidth();
        int height = (int)this.Shape.getHeight();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        // The current mode is saved here and restored as the final step of Render.
        SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList adjustments = this.Shape.canvas.adjustments;
        int adjust1 = -8280;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        if (this.Shape.canvas.adjustments.Count > 0)
        {
            IEnumerator enumerator = adjustments.GetEnumerator();
            try
            {
                // Only codes 327 to 330 are used and other tokens are ignored. If a code repeats,
                // the later token wins, and Convert.ToInt32 throws for a value it cannot convert.
                while (enumerator.MoveNext())
                {
                    PathToken token = (PathToken)enumerator.Current;
                    if (token.Code == 327)
                    {
                        adjust1 = Convert.ToInt32(token.Value);
                    }
                    else
                    {
                        if (token.Code == 328)
                        {
                            adjust2 = Convert.ToInt32(token.Value);
                        }
                        else
                        {
                            if (token.Code == 329)
                            {
                                adjust3 = Convert.ToInt32(token.Value);
                            }
                            else
                            {
                                if (token.Code == 330)
                                {
                                    adjust4 = Convert.ToInt32(token.Value);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // Built from all four locals, so a code missing from the list falls back to its
            // default rather than keeping an earlier value.
            this.adjustValues = new int[]
            {
			    adjust1,
			    adjust2,
			    adjust3,
			    adjust4
            };
        }
        // Combines the static tables with the current adjustValues; the two 21600 arguments match
        // the range the vertices span.
        PathGeometry2 geometry = new PathGeometry2(vertices, segmentInfo, guides, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, connectionSites);
        // Without a fill, the outline colour is set to white before it is handed to the renderer.
        if (!this.Shape.getSelectionHandler().HasFill())
        {
            this.Shape.getSelectionHandler().OutlineColor = Color.White;
        }
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.Callout1, left, top, width, height, this.Shape.getHandleStyle().BorderColor(), this.Shape.getHandleStyle().BorderWidth(), this.Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = this.Shape.getAngle();
        renderer.Draw(this.Canvas, this.Shape, bounds);
        // The content is drawn after the outline, while anti-aliasing is still on.
        base.RenderContent();
        this.Canvas.SetSmoothingMode(smoothingMode);
    }
    static AdjustableShape()
    {
        // The first five points trace the closed square outline of the 0..21600 space.
        AdjustableShape.vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483645)
        };
        AdjustableShape.segmentInfo = new ushort[]
        {
            4,
            24576,
            32784,
            1,
            43520,
            32768
        };
        // The first four sites are the midpoints of the square's top, left, bottom and right
        // edges.
        AdjustableShape.connectionSites = new Point[]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(-2147483648, -2147483647)
        };
        AdjustableShape.guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(8192, 330, 0, 0),
            new ShapeGuide(8192, 331, 0, 0),
            new ShapeGuide(8192, 332, 0, 0),
            new ShapeGuide(8192, 333, 0, 0),
            new ShapeGuide(8192, 334, 0, 0)
        };
        // A single text rectangle covers the whole 0..21600 square.
        AdjustableShape.textRectangles = new PointPair[]
        {
            new PointPair(0, 0, 21600, 21600)
        };
    }
}
