/// <summary>
/// Builds a four-pointed star centred in the bounds. CreatePath scales one adjust value, or the
/// default 13542, into an inner size. Its loop then joins points on the ellipse that fills the
/// bounds with points on a smaller inner ellipse.
/// </summary>
internal class RingPathShape : ShapeRenderer3
{
    internal RingPathShape(
        Canvas context,
        float left,
        float top,
        LayoutItem item)
        : base(context, left, top, item)
    {

    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float x;
        float y;
        float width;
        float height;
        float h;
        float rx;
        float ry;
        float adj;
        System.Drawing.PointF[] a;
        System.Drawing.Drawing2D.GraphicsPath gp;
        int i;

        x = bounds.X;
        y = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;

        adj = 0;
        // In both branches the factor works out to the height, since Min picks it when the box is
        // wider and Max picks it otherwise.
        if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
        {
            //The adjusting value that determines the size of the cutout.
            if (width > height)
                adj = System.Math.Min(width, height) * System.Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f;
            else
                adj = System.Math.Max(width, height) * System.Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f;
        }
        else
        {
            //default for adjust 13542
            if (width > height)
                adj = System.Math.Min(width, height) * 13542f / 100000f;
            else
                adj = System.Math.Max(width, height) * 13542f / 100000f;
        }

        // Since h = height/2 - adj, ry reduces to 2 * adj, and rx scales it by width/height. For a
        // 100 by 100 box with the default, the inner points sit 13.542 from the centre.
        h = (height / 2f) - adj;
        ry = height - 2f * h;
        rx = ry * width / height;

        gp = new System.Drawing.Drawing2D.GraphicsPath();

        a = new System.Drawing.PointF[3];
        // Each pass goes from the outer point at i*90 degrees in to the inner point at 45 + i*90,
        // then back out to the outer point at (i + 1)*90. The sine is negated because screen y
        // grows downward.
        for (i = 0; i < 4; i++)
        {
            a[0] = new System.Drawing.PointF((float)(x + width / 2f + System.Math.Cos(AngleMath.ToRadians(i * 90)) * width / 2d),
                    (float)(y + height / 2f + -System.Math.Sin(AngleMath.ToRadians(i * 90)) * height / 2d));
            a[1] = new System.Drawing.PointF((float)(x + width / 2f + System.Math.Cos(AngleMath.ToRadians(45 + i * 90)) * rx / 2d),
                    (float)(y + height / 2f + -System.Math.Sin(AngleMath.ToRadians(45 + i * 90)) * ry / 2d));
            a[2] = new System.Drawing.PointF((float)(x + width / 2f + System.Math.Cos(AngleMath.ToRadians((i + 1) * 90)) * width / 2d),
                    (float)(y + height / 2f + -System.Math.Sin(AngleMath.ToRadians((i + 1) * 90)) * height / 2d));
            gp.AddLine(a[0], a[1]);
            gp.AddLine(a[1], a[2]);
        }

        return gp;
    }
}
