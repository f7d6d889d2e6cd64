internal class SplitArrowShape : ShapeRenderer3 {
    internal SplitArrowShape(Canvas context, float x, float y, LayoutItem item) : base(context, x, y, item) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        int direction;
        float shaftHeight;
        float headX;
        System.Drawing.PointF[] points;
        System.Drawing.Drawing2D.GraphicsPath path;
        float ratio;
        shaftHeight = 1f;
        headX = 1f;
        points = new System.Drawing.PointF[7];
        path = new System.Drawing.Drawing2D.GraphicsPath();
        ratio = bounds.Width / bounds.Height;
        if (Shape.placement == null) {
            shaftHeight = bounds.Height * 0.5f;
            if (bounds.Width < bounds.Height) {
                ratio = 1f;
            }
            headX = bounds.Width * (1f - 50000f / (100000f * ratio));
        } else if (Shape.placement.kqt.Count > 0) {
            shaftHeight = bounds.Height * System.Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
            if (bounds.Width < bounds.Height) {
                ratio = 1f;
            }
            headX = bounds.Width * (1f - (Shape.placement.kqt.Count > 1 ? System.Convert.ToSingle(Shape.placement.kqt[1]) : 50000f) / (100000f * ratio));
        } else {
            shaftHeight = bounds.Height * 0.5f;
            if (bounds.Width < bounds.Height) {
                ratio = 1f;
            }
            headX = bounds.Width * (1f - 50000f / (100000f * ratio));
        }
        if (shaftHeight <= 0f && headX == bounds.Width) {
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Height / 2f + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[2]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            return path;
        }
        if (shaftHeight <= 0f && headX <= 0f) {
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }
        direction = Shape.aoop;
        switch (direction) {
        case 1:
            points[0] = new System.Drawing.PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[1] = new System.Drawing.PointF(headX + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[2] = new System.Drawing.PointF(headX + bounds.X, bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[4] = new System.Drawing.PointF(headX + bounds.X, bounds.Height + bounds.Y);
            points[5] = new System.Drawing.PointF(headX + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[6] = new System.Drawing.PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
            break;
        case 2:
            points[0] = new System.Drawing.PointF(bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[1] = new System.Drawing.PointF(headX + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[2] = new System.Drawing.PointF(headX + bounds.X, bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
            points[4] = new System.Drawing.PointF(headX + bounds.X, bounds.Height + bounds.Y);
            points[5] = new System.Drawing.PointF(headX + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[6] = new System.Drawing.PointF(bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
            break;
        case 3:
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Height / 2f + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[4] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
            points[5] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[6] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, bounds.Height + bounds.Y);
            break;
        case 4:
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Height / 2f + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[4] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - shaftHeight) / 2f + shaftHeight + bounds.Y);
            points[5] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, bounds.Height - (bounds.Height - shaftHeight) / 2f + bounds.Y);
            points[6] = new System.Drawing.PointF(bounds.Width - headX + bounds.X, bounds.Height + bounds.Y);
            break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }
}
