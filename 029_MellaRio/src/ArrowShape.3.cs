/// <summary>
/// Builds a four-way arrow outline: a box centred in the bounds, with a shaft from each side ending
/// in a head that touches the middle of the matching bounds edge. CreatePath takes the shaft width,
/// head half-width and head length from the shorter side, and it sizes the box against each side
/// separately. It then lists 32 corners clockwise, starting at the left tip, as one polygon.
/// </summary>
internal class ArrowShape : ShapeBase
{
    internal ArrowShape(Canvas context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path;
        float shaftWidth;
        float headHalfWidth;
        float headLength;
        float boxHeight;
        float boxWidth;
        System.Drawing.PointF[] points;
        float size;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        shaftWidth = 0f;
        headHalfWidth = 0f;
        headLength = 0f;
        boxHeight = 0f;
        boxWidth = 0f;
        points = new System.Drawing.PointF[32];
        // Scaling against the shorter side keeps all four arms equally thick in a non-square box.
        size = System.Math.Min(bounds.Width, bounds.Height);
        // Fewer than four values replaces every size with its default, not just the missing ones.
        // For 200 by 100 bounds the defaults give 18.515 each for shaft, head half-width and head
        // length, and a 96.246 by 48.123 box.
        if (ShapeContext.Adjustments == null || ShapeContext.Adjustments.Values.Count < 4)
        {
            shaftWidth = size * 0.18515f;
            headHalfWidth = size * 18515f / 100000f;
            headLength = size * 18515f / 100000f;
            boxHeight = bounds.Height * 48123f / 100000f;
            boxWidth = bounds.Width * 48123f / 100000f;
        }
        else
        {
            // Values[0] to Values[2] are in 1/100000 of size; Values[3] is applied to both sides,
            // so the box keeps the proportions of the bounds.
            shaftWidth = size * (System.Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f);
            headHalfWidth = size * System.Convert.ToSingle(ShapeContext.Adjustments.Values[1]) / 100000f;
            headLength = size * System.Convert.ToSingle(ShapeContext.Adjustments.Values[2]) / 100000f;
            boxHeight = bounds.Height * System.Convert.ToSingle(ShapeContext.Adjustments.Values[3]) / 100000f;
            boxWidth = bounds.Width * System.Convert.ToSingle(ShapeContext.Adjustments.Values[3]) / 100000f;
        }
        // The left tip sits at mid-height; headHalfWidth is measured from the centre line, so in
        // the example points[1] lands at (X+18.515, Y+31.485).
        points[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        points[1] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
        points[2] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        // The box is centred: (200 - 96.246)/2 = 51.877 in from the left edge in the example.
        points[3] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        points[4] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxWidth) / 2f, bounds.Y + (bounds.Height - boxHeight) / 2f);
        points[5] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - boxHeight) / 2f);
        points[6] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + headLength);
        points[7] = new System.Drawing.PointF(bounds.X + (bounds.Width - 2f * headHalfWidth) / 2f, bounds.Y + headLength);
        // Top tip; this arm's barbs sit headLength below the top edge.
        points[8] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        points[9] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + headHalfWidth, bounds.Y + headLength);
        points[10] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + headLength);
        points[11] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - boxHeight) / 2f);
        points[12] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - boxWidth) / 2f), bounds.Y + (bounds.Height - boxHeight) / 2f);
        points[13] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - boxWidth) / 2f), bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        points[14] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        points[15] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
        // Right tip; the following points mirror the left and top arms on the way down.
        points[16] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        points[17] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
        points[18] = new System.Drawing.PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[19] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - boxWidth) / 2f), bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[20] = new System.Drawing.PointF(bounds.X + (bounds.Width - (bounds.Width - boxWidth) / 2f), bounds.Y + (bounds.Height - boxHeight) / 2f + boxHeight);
        points[21] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - boxHeight) / 2f + boxHeight);
        points[22] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
        points[23] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f + headHalfWidth, bounds.Y + bounds.Height - headLength);
        // Bottom tip; the remaining points walk back up to the lower barb of the left arm.
        points[24] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        points[25] = new System.Drawing.PointF(bounds.X + (bounds.Width - 2f * headHalfWidth) / 2f, bounds.Y + bounds.Height - headLength);
        points[26] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
        points[27] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - boxHeight) / 2f + boxHeight);
        points[28] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxWidth) / 2f, bounds.Y + (bounds.Height - boxHeight) / 2f + boxHeight);
        points[29] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxWidth) / 2f, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[30] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[31] = new System.Drawing.PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
        // AddPolygon closes the figure from points[31] back to points[0].
        path.AddPolygon(points);
        return path;
    }
}
