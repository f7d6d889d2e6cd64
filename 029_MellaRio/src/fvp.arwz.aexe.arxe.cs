/*
 * Draws a callout shape through a ShapeRenderer9. Render reads optional adjustment tokens from the
 * canvas and builds a PathGeometry2 from the static vertex, segment, guide, text-rectangle and
 * connection tables plus four adjust values. It passes that geometry to the renderer along with
 * the shape's bounds, border settings and outline colour. The adjust values live in an instance
 * field, so one render's tokens carry over to later renders. Antialiasing is switched on for the
 * drawing and the base content, then the previous smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Collections;

internal class CalloutShape : ShapeRenderer4 {
    internal const int MinInt = -2147483648;
    /// <summary>
    /// The first five vertices trace and close the 0 to 21600 square, which matches the
    /// 21600-by-21600 size later handed to PathGeometry2.
    /// </summary>
    private static readonly Point[] Vertices = new Point[]{
    new Point(0, 0),
    new Point(21600, 0),
    new Point(21600, 21600),
    new Point(0, 21600),
    new Point(0, 0),
    new Point(CalloutShape.MinInt, -2147483647),
    new Point(-2147483646, -2147483645),
    new Point(-2147483646, 0),
    new Point(-2147483646, 21600)};

    private static readonly ushort[] Segments = new ushort[]{
    4,
    24576,
    32768,
    1,
    43520,
    32768,
    1,
    43520,
    32803};

    private static readonly Point[] ConnectionSites = new Point[]{
    new Point(10800, 0),
    new Point(0, 10800),
    new Point(10800, 21600),
    new Point(21600, 10800),
    new Point(CalloutShape.MinInt, -2147483647)};

    /// <summary>
    /// Render looks up tokens only for codes 327 to 330, which are the first four of these guide
    /// codes.
    /// </summary>
    private static readonly ShapeGuide[] Guides = new ShapeGuide[]{
        new ShapeGuide(0x2000, 327, 0, 0),
        new ShapeGuide(0x2000, 328, 0, 0),
        new ShapeGuide(0x2000, 329, 0, 0),
        new ShapeGuide(0x2000, 330, 0, 0),
        new ShapeGuide(0x2000, 331, 0, 0),
        new ShapeGuide(0x2000, 332, 0, 0),
        new ShapeGuide(0x2000, 333, 0, 0),
        new ShapeGuide(0x2000, 334, 0, 0)
    };

    private static readonly PointPair[] TextRectangles = new PointPair[]{
        new PointPair(0, 0, 21600, 21600)
    };

    /// <summary>
    /// These defaults repeat the local defaults in Render. Render replaces the whole array only
    /// when the canvas holds adjustment tokens; otherwise the last stored array is used.
    /// </summary>
    private int[] adjustValues = new int[4]{
      -8280,
      24300,
      -1800,
      4050};

    internal CalloutShape(Canvas canvas,
                               float x,
                               float y,
                               Shape shape)
    : base(canvas,
           x,
           y,
           shape) {
    }

    internal override void Render() {
        // Bounds are truncated to int, so a width of 99.7 becomes 99. The same truncated values
        // feed both rect and the renderer.
        int x = (int)Shape.getX(),
            y = (int)Shape.getY(),
            width = (int)Shape.getWidth(),
            heigth = (int)Shape.getHeight();

        System.Drawing.RectangleF rect;
        rect = new System.Drawing.RectangleF(x, y, width, heigth);

        // The mode is saved here and restored at the end of Render, so antialiasing stays limited
        // to this shape's drawing.
        var smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        ArrayList adjustments = Shape.canvas.Adjustments;
        int adjust1 = -8280,
            adjust2 = 24300,
            adjust3 = -1800,
            adjust4 = 4050;
        // A token with Code 327 to 330 sets the matching adjust value. Other codes are ignored, a
        // repeated code keeps its last value, and a code absent from the list keeps its default.
        if (adjustments.Count > 0) {
            IEnumerator enumerator = adjustments.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    PathToken token = (PathToken)enumerator.Current;
                    if (token.Code == 327) {
                        adjust1 = System.Convert.ToInt32(token.Value);
                    }
                    if (token.Code == 328) {
                        adjust2 = System.Convert.ToInt32(token.Value);
                    }
                    if (token.Code == 329) {
                        adjust3 = System.Convert.ToInt32(token.Value);
                    }
                    if (token.Code == 330) {
                        adjust4 = System.Convert.ToInt32(token.Value);
                    }
                }
            } finally {
                // Disposes the enumerator if it supports IDisposable, as a foreach loop would.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            // The values are stored in the field, so they persist into later renders even if the
            // list is empty then.
            adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4 };
        }

        PathGeometry2 geometry = new PathGeometry2(Vertices, Segments, Guides, adjustValues, TextRectangles,
                                           21600, 21600, MinInt, MinInt, ConnectionSites);

        // When the selection handler reports a fill, its OutlineColor is forced to white before
        // being read as the renderer's colour argument below.
        if (Shape.getSelectionHandler().HasFill()) {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }

        ShapeRenderer9 renderer = new ShapeRenderer9(
            ShapeKind3.AccentBorderCallout1,
            x,
            y,
            width,
            heigth,
            Shape.getHandleStyle().BorderColor(),
            Shape.getHandleStyle().BorderWidth(),
            Shape.getSelectionHandler().OutlineColor,
            geometry);
        // Rotation is set before Draw so the geometry is drawn at the shape's angle.
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, rect);
        // This runs while antialiasing is still on, so the base content is also drawn smoothed.
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
