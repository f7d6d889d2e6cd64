/// <summary>
/// Builds an arrow outline inside the given bounds: a shaft with a triangular head. Up to two
/// adjust values from Shape.placement set the shaft width and the head length, and are held as
/// topAdj and bottomAdj. Two cases with no shaft return early with simpler figures. Otherwise
/// Shape.level decides whether the head points down or up, and seven points are joined into one
/// closed figure.
/// </summary>
internal class HeptagonPathShape : ShapeRenderer3
{
    internal HeptagonPathShape(
        Canvas context,
        float left,
        float top,
        LayoutItem item)
        : base(context, left, top, item)
    {

    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        // topAdj is the shaft width and bottomAdj the shaft length; the head takes the remaining
        // height - bottomAdj.
        float topAdj = 1;
        float bottomAdj = 1;
        float heigh2width;

        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

        if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
        {
            // With only one adjust value, the head takes the default 50000.
            topAdj = width * System.Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f;

            // When the box is taller than wide, dividing by this ratio makes the head length a
            // share of the width: width 100, height 200 and a second value of 50000 give bottomAdj
            // = 200 * (1 - 0.25) = 150, a 50-unit head.
            if (height > width)
                heigh2width = height / width;
            else
                heigh2width = 1;

            bottomAdj = height * (1 - (Shape.placement.AdjustValues.Count > 1 ? System.Convert.ToSingle(Shape.placement.AdjustValues[1]) : 50000f) / (100000f * heigh2width));
        }
        else
        {
            topAdj = width * 0.5f;

            if (height > width)
                heigh2width = height / width;
            else
                heigh2width = 1;

            bottomAdj = height * (1 - 50000f / (100000f * heigh2width));
        }

        // A shaft of zero width and a head of zero length enclose no area, so only lines are
        // added: along the top edge through its midpoint, and from the top middle down to the
        // bottom middle.
        if (topAdj <= 0 && bottomAdj == height)
        {
            points[0] = new System.Drawing.PointF(x, y);
            points[1] = new System.Drawing.PointF(x + width / 2f, y);
            points[2] = new System.Drawing.PointF(width + x, y);
            points[3] = new System.Drawing.PointF(width / 2f + x, height + y);
            gp.AddLine(points[0], points[1]);
            gp.AddLine(points[1], points[2]);
            gp.AddLine(points[1], points[3]);
            return gp;
        }

        // A shaft of zero width and a head filling the whole height, as with a 100 by 100 box and
        // a second value of 100000, leave just the triangle top middle, bottom right, bottom left.
        if (topAdj <= 0 && bottomAdj <= 0)
        {
            points[0] = new System.Drawing.PointF(width / 2f + x, y);
            points[1] = new System.Drawing.PointF(width + x, height + y);
            points[2] = new System.Drawing.PointF(x, height + y);
            gp.AddLine(points[0], points[1]);
            gp.AddLine(points[1], points[2]);
            gp.AddLine(points[2], points[0]);
            return gp;
        }

        switch (Shape.level)
        {
            // The head points down. With x = y = 0, width 100, height 200 and the defaults, the
            // points are (25,0), (75,0), (75,150), (100,150), (50,200), (0,150), (25,150).
            case 1:
            case 4:
                {
                    points[0] = new System.Drawing.PointF((width - topAdj) / 2f + x, y); //1
                    points[1] = new System.Drawing.PointF((width - topAdj) / 2f + topAdj + x, y); //2
                    points[2] = new System.Drawing.PointF((width - topAdj) / 2f + topAdj + x, bottomAdj + y); //4
                    points[3] = new System.Drawing.PointF(width + x, bottomAdj + y); //5
                    points[4] = new System.Drawing.PointF(width / 2f + x, height + y); //6
                    points[5] = new System.Drawing.PointF(x, bottomAdj + y); //7
                    points[6] = new System.Drawing.PointF((width - topAdj) / 2f + x, bottomAdj + y); //3
                    break;
                }
            // Mirror image: the tip is at the top middle, the head's base is at height -
            // bottomAdj, and the shaft runs down to the bottom edge.
            case 2:
            case 3:
                {
                    points[0] = new System.Drawing.PointF(x, height - bottomAdj + y); //1
                    points[1] = new System.Drawing.PointF(width / 2f + x, y); //2
                    points[2] = new System.Drawing.PointF(width + x, height - bottomAdj + y); //4
                    points[3] = new System.Drawing.PointF((width - topAdj) / 2f + topAdj + x, height - bottomAdj + y); //5
                    points[4] = new System.Drawing.PointF((width - topAdj) / 2f + topAdj + x, height + y); //6
                    points[5] = new System.Drawing.PointF((width - topAdj) / 2f + x, height + y); //7
                    points[6] = new System.Drawing.PointF((width - topAdj) / 2f + x, height - bottomAdj + y); //3
                    break;
                }
        }

        gp.AddLine(points[0], points[1]);
        gp.AddLine(points[1], points[2]);
        gp.AddLine(points[2], points[3]);
        gp.AddLine(points[3], points[4]);
        gp.AddLine(points[4], points[5]);
        gp.AddLine(points[5], points[6]);
        gp.AddLine(points[6], points[0]);
        gp.CloseFigure();

        return gp;
    }
}
