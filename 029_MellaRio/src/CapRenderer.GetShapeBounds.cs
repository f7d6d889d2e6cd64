/*
 * Computes screen-space rectangles for a shape: its drawn outline bounds from a preset geometry,
 * the size of its rotated bounding box, and a flip-and-rotate transform about its centre.
 * GetShapeBounds builds a fixed two-adjust-value preset geometry, lays it over the shape's
 * rectangle, and pads the resulting path bounds by the line weight. GetRotatedBounds uses only the
 * shape's size and rotation. GetFlipMatrix mirrors about the centre of the shape's rectangle at
 * its left and top position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct CapRenderer {
    /// <summary>
    /// Runs once, before the type is first used, so every renderer shares one 8-point Arial default
    /// font.
    /// </summary>
    static CapRenderer() {
        DefaultFont = new Font("Arial", 8f);
    }
    /// <summary>
    /// Builds the outline geometry from the shape's adjust values, evaluates it over the shape's
    /// rectangle, and returns the bounds of the first built path.
    /// </summary>
    internal static RectangleF GetShapeBounds(ShapeStyle5 shape) {
        long adj1, adj2;
        // Without geometry both adjust values default to 50000; with geometry, a missing second
        // value also falls back to 50000.
        if (shape.Geometry == null) {
            adj1 = 50000L;
            adj2 = 50000L;
        }
        else {
            adj1 = Convert.ToInt64(shape.Geometry.AdjustValues[0]);
            adj2 = shape.Geometry.AdjustValues.Count > 1 ? Convert.ToInt64(shape.Geometry.AdjustValues[1]) : 50000L;
        }
        NamedValue[] adjustValues = new NamedValue[2]{
            new NamedValue("FollowCirclegd3dlhb", adj1),
            new NamedValue("FollowCirclegd3dx969", adj2)
        };
        FormulaToken5[] guides = new FormulaToken5[4]{
            new FormulaToken5("gd3dlhb", SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), SegmentKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
            new FormulaToken5("gd3dx969", SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), SegmentKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
        };
        FontMetricsData[] handles = new FontMetricsData[2]{
            new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L),
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
        };
        // A single figure made of a move and four line segments; the ten coordinate values pair up
        // with these five point types.
        PathGeometry[] paths = new PathGeometry[1]{
            new PathGeometry(new PathPointType[5]{
                PathPointType.MoveTo,
                PathPointType.LineTo,
                PathPointType.LineTo,
                PathPointType.LineTo,
                PathPointType.LineTo
            }, new long[10]{ -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode2.Normal, true, true)
        };
        PresetGeometry geometry = new PresetGeometry(adjustValues, guides, null, handles, paths, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
        geometry.Kind(RenderFlags.None);
        RectangleF rec = new RectangleF(shape.GetLeft(), shape.GetTop(), shape.GetBounds().Width, shape.GetBounds().Height);
        // Only the first built path is measured, since the geometry defines one path.
        var calcpath = geometry.BuildPaths(rec.X, rec.Y, rec.Width, rec.Height)[0];
        var bounds = GraphicsUtilities.GetPathBounds(calcpath);
        // Inflate grows each side by the line weight, so half a stroke is never clipped: bounds
        // (10,10,100,50) with weight 2 become (8,8,104,54).
        bounds.Inflate(shape.GetLine().GetWeight(), shape.GetLine().GetWeight());
        return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }
    /// <summary>
    /// Returns the size of the axis-aligned box that encloses the shape rotated by its angle; X and
    /// Y are always 0.
    /// </summary>
    internal static RectangleF GetRotatedBounds(ShapeStyle5 shape) {
        double sine, a1, a2, bheight, bwidth, n, alpha;
        RectangleF rec = shape.GetBounds();
        float angle = shape.Rotation();

        double x = rec.Width;
        double y = rec.Height;
        // theta cancels out below, so alpha reduces to angle + 90 − sine, which is the angle
        // within its quadrant.
        double theta = AngleConverter3.ToDegrees(Math.Atan((double)rec.Height / (double)rec.Width));
        double beta = theta + angle;
        // sine is the upper edge of the quadrant holding the angle; 120° gives 180, so alpha = 30.
        if (angle <= 90) {
            sine = 90;
        }
        else if (angle <= 180) {
            sine = 180;
        }
        else if (angle <= 270) {
            sine = 270;
        }
        else {
            sine = 360;
        }
        // In the second and fourth quadrants width and height swap roles, which adds the extra
        // quarter turn.
        if (angle <= 90 || (angle > 180 && angle <= 270)) {
            a1 = x; a2 = y;
        }
        else {
            a1 = y; a2 = x;
        }
        n = sine - beta;
        alpha = 90 - theta - n;
        // For 100×50 at 30°: bwidth = 100·cos30 + 50·sin30 ≈ 111.6 and bheight = 100·sin30 +
        // 50·cos30 ≈ 93.3; at 0° the result is the unrotated 100×50.
        bheight = a1 * Math.Sin(AngleConverter3.ToRadians(alpha)) + a2 * Math.Cos(AngleConverter3.ToRadians(alpha));
        bwidth = a1 * Math.Cos(AngleConverter3.ToRadians(alpha)) + a2 * Math.Sin(AngleConverter3.ToRadians(alpha));
        var result = new RectangleF(0, 0, (float)bwidth, (float)bheight); return result;
    }
    /// <summary>
    /// Mirrors the shape about its centre with a −1 scale plus a translation of twice the centre,
    /// so x' = 2cx − x. It then prepends a rotation about the same centre.
    /// </summary>
    private static Matrix GetFlipMatrix(ShapeStyle5 shape) {
        Matrix matrix = default(Matrix);
        float x, y;
        x = shape.GetLeft() + shape.GetBounds().Width / 2;
        y = shape.GetTop() + shape.GetBounds().Height / 2;
        matrix = new Matrix(shape.IsFlipHorizontal() ? -1 : 1, 0, 0, shape.IsFlipVertical() ? -1 : 1, shape.IsFlipHorizontal() ? x * 2 : 0, shape.IsFlipVertical() ? y * 2 : 0);
        // A single flip reverses the sense of rotation, so the angle is negated; flipping both
        // ways keeps it.
        matrix.RotateAt((shape.IsFlipHorizontal() ^ shape.IsFlipVertical() ? -shape.Rotation() : shape.Rotation()), new PointF(x, y));
        return matrix;
    }
}
