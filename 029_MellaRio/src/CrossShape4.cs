/*
 * Builds the outline of a plus-shaped cross inside a shape's bounds, placed at the renderer's
 * OriginalLeft and OriginalTop. The arm thickness comes from the geometry's first adjust value,
 * read as 1/100000 units of the shorter side. With no geometry or no adjust value, a fixed
 * fraction is used instead. A thickness of zero or less yields two open crossing lines rather than
 * a closed outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape4 : ShapeRenderer7
{
    internal CrossShape4(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style) { }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[12];
        float armWidth = 0f;
        if (Shape.Geometry != null)
        {
            if (Shape.Geometry.AdjustValues.Count > 0)
            {
                // For example, bounds of 200×100 with adjust value 25000 give 100 × 25000 / 100000
                // = 25.
                armWidth = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
            }
            else
            {
                // The default thickness is 24.153% of the shorter side, which is 24.153 for a
                // shape 100 high.
                armWidth = System.Math.Min(bounds.Width, bounds.Height) * 0.24153f;
            }
        }
        else
        {
            armWidth = System.Math.Min(bounds.Width, bounds.Height) * 0.24153f;
        }

        // Zero or negative values skip the outline and draw two lines through the centre, each in
        // its own figure so they are not joined.
        if ((armWidth <= 0))
        {
            points[0] = new PointF((0.135f * bounds.Width) + OriginalLeft, (bounds.Height / 2f) + OriginalTop);
            points[1] = new PointF((bounds.Width / 2f) + OriginalLeft, (0.135f * bounds.Height) + OriginalTop);
            points[2] = new PointF((0.865f * bounds.Width) + OriginalLeft, (bounds.Height / 2f) + OriginalTop);
            points[3] = new PointF((bounds.Width / 2f) + OriginalLeft, (0.865f * bounds.Height) + OriginalTop);
            path.AddLine(points[0], points[2]);
            path.StartFigure();
            path.AddLine(points[1], points[3]);
            path.StartFigure();
            return path;
        }

        // The twelve corners run clockwise on screen from the top edge of the left arm, with the
        // arm tips 13.5% in from each side. With 200×100 bounds, arm 25 and zero offsets, the
        // horizontal arm spans y 37.5 to 62.5 and x 27 to 173, and the vertical arm spans x 87.5
        // to 112.5 and y 13.5 to 86.5.
        points[0] = new PointF((0.135f * bounds.Width) + OriginalLeft, ((bounds.Height - armWidth) / 2f) + OriginalTop);
        points[1] = new PointF(((bounds.Width - armWidth) / 2f) + OriginalLeft, ((bounds.Height - armWidth) / 2f) + OriginalTop);
        points[2] = new PointF(((bounds.Width - armWidth) / 2f) + OriginalLeft, (0.135f * bounds.Height) + OriginalTop);
        points[3] = new PointF((((bounds.Width - armWidth) / 2f) + armWidth) + OriginalLeft, (0.135f * bounds.Height) + OriginalTop);
        points[4] = new PointF((((bounds.Width - armWidth) / 2f) + armWidth) + OriginalLeft, ((bounds.Height - armWidth) / 2f) + OriginalTop);
        points[5] = new PointF((0.865f * bounds.Width) + OriginalLeft, ((bounds.Height - armWidth) / 2f) + OriginalTop);
        points[6] = new PointF((0.865f * bounds.Width) + OriginalLeft, (((bounds.Height - armWidth) / 2f) + armWidth) + OriginalTop);
        points[7] = new PointF((((bounds.Width - armWidth) / 2f) + armWidth) + OriginalLeft, (((bounds.Height - armWidth) / 2f) + armWidth) + OriginalTop);
        points[8] = new PointF((((bounds.Width - armWidth) / 2f) + armWidth) + OriginalLeft, (0.865f * bounds.Height) + OriginalTop);
        points[9] = new PointF(((bounds.Width - armWidth) / 2f) + OriginalLeft, (0.865f * bounds.Height) + OriginalTop);
        points[10] = new PointF(((bounds.Width - armWidth) / 2f) + OriginalLeft, (((bounds.Height - armWidth) / 2f) + armWidth) + OriginalTop);
        points[11] = new PointF((0.135f * bounds.Width) + OriginalLeft, (((bounds.Height - armWidth) / 2f) + armWidth) + OriginalTop);
        // Consecutive lines share endpoints, so the outline stays one connected figure; the last
        // line returns to points[0], and CloseFigure marks the figure closed for filling.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[10]);
        path.AddLine(points[10], points[11]);
        path.AddLine(points[11], points[0]);
        path.CloseFigure();

        return path;
    }      
}
