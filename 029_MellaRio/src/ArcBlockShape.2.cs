/// <summary>
/// Builds an outline as a GraphicsPath of sixteen lines: for each of eight 45-degree steps it runs
/// from a point on the bounding ellipse to a point 22.5 degrees further along an inner ellipse with
/// the same aspect ratio, then out to the next outer point. The inner height is twice the
/// thickness, which is the first adjustment value (or 38542 if there is none) times the bounds
/// height over 100000. Both branches pick the height: the min when width is larger, the max
/// otherwise. For height 100 with the default, the inner height is about 77.08, and every point is
/// truncated to whole units.
/// </summary>
internal class ArcBlockShape : ShapeRenderer3 {
    internal ArcBlockShape(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float thickness = 0f;
        if (Shape.placement != null && Shape.placement.Values.Count > 0)
        {
            if (width > height)
            {
                thickness = System.Math.Min(width, height) * System.Convert.ToSingle(Shape.placement.Values[0]) / 100000f;
            }
            else
            {
                thickness = System.Math.Max(width, height) * System.Convert.ToSingle(Shape.placement.Values[0]) / 100000f;
            }
        }
        else
        {
            if (width > height)
            {
                thickness = System.Math.Min(width, height) * 38542f / 100000f;
            }
            else
            {
                thickness = System.Math.Max(width, height) * 38542f / 100000f;
            }
        }

        float inset = bounds.Height / 2f - thickness;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        for (int segment = 0; segment < 8; segment++)
        {
            points[0] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.aecy(segment * 45)) * width / 2d), (float)(int)(top + height / 2f - System.Math.Sin(AngleMath.aecy(segment * 45)) * height / 2d));
            points[2] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.aecy((segment + 1) * 45)) * width / 2d), (float)(int)(top + height / 2f - System.Math.Sin(AngleMath.aecy((segment + 1) * 45)) * height / 2d));
            points[1] = new System.Drawing.PointF((float)(int)(left + width / 2f + System.Math.Cos(AngleMath.aecy(22.5 + segment * 45)) * innerWidth / 2d), (float)(int)(top + height / 2f - System.Math.Sin(AngleMath.aecy(22.5 + segment * 45)) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }

        return path;
    }
}
