internal class NotchedArrowShape2 : ShapeRenderer3 {
    internal NotchedArrowShape2(Canvas context, float x, float y, LayoutItem item) : base(context, x, y, item) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        float ratio;
        int direction;
        float shaftHeight;
        float headX;
        System.Drawing.PointF[] points;
        System.Drawing.Drawing2D.GraphicsPath path;
        shaftHeight = 1f;
        headX = 1f;
        points = new System.Drawing.PointF[7];
        path = new System.Drawing.Drawing2D.GraphicsPath();
        if (Shape.placement == null) {
            shaftHeight = bounds.Height * 0.5f;
            ratio = bounds.Width / bounds.Height;
            if (bounds.Width < bounds.Height) {
                ratio = 1f;
            }
            headX = bounds.Width * (1f - 50000f / (100000f * ratio));
        } else if (Shape.placement.kqt.Count > 0) {
            shaftHeight = bounds.Height * System.Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
            if (bounds.Width > bounds.Height) {
                ratio = bounds.Width / bounds.Height;
            } else {
                ratio = 1f;
            }
            headX = bounds.Width * (1f - (Shape.placement.kqt.Count > 1 ? System.Convert.ToSingle(Shape.placement.kqt[1]) : 50000f) / (100000f * ratio));
        } else {
            shaftHeight = bounds.Height * 0.5f;
            ratio = bounds.Width / bounds.Height;
            if (bounds.Width < bounds.Height) {
                ratio = 1f;
            }
            headX = bounds.Width * (1f - 50000f / (100000f * ratio));
        }
        if (shaftHeight <= 0f && headX == bounds.Width) {
            points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
            points[1] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
            points[2] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
            points[3] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
            path.AddLine(points[0], points[2]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            return path;
        }
        if (shaftHeight <= 0f && headX <= 0f) {
            points[0] = new System.Drawing.PointF(StartX, StartY);
            points[1] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
            points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }
        direction = Shape.aoop;
        switch (direction) {
        case 1:
            points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
            points[1] = new System.Drawing.PointF(bounds.Width - headX + StartX, StartY);
            points[2] = new System.Drawing.PointF(bounds.Width - headX + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[3] = new System.Drawing.PointF(bounds.Width + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[4] = new System.Drawing.PointF(bounds.Width + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
            points[5] = new System.Drawing.PointF(bounds.Width - headX + StartX, bounds.Height - (bounds.Height - shaftHeight) / 2f + StartY);
            points[6] = new System.Drawing.PointF(bounds.Width - headX + StartX, bounds.Height + StartY);
            break;
        case 2:
            points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
            points[1] = new System.Drawing.PointF(bounds.Width - headX + StartX, StartY);
            points[2] = new System.Drawing.PointF(bounds.Width - headX + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[3] = new System.Drawing.PointF(bounds.Width + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[4] = new System.Drawing.PointF(bounds.Width + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
            points[5] = new System.Drawing.PointF(bounds.Width - headX + StartX, bounds.Height - (bounds.Height - shaftHeight) / 2f + StartY);
            points[6] = new System.Drawing.PointF(bounds.Width - headX + StartX, bounds.Height + StartY);
            break;
        case 3:
            points[0] = new System.Drawing.PointF(StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[1] = new System.Drawing.PointF(headX + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[2] = new System.Drawing.PointF(headX + StartX, StartY);
            points[3] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
            points[4] = new System.Drawing.PointF(headX + StartX, bounds.Height + StartY);
            points[5] = new System.Drawing.PointF(headX + StartX, bounds.Height - (bounds.Height - shaftHeight) / 2f + StartY);
            points[6] = new System.Drawing.PointF(StartX, bounds.Height - (bounds.Height - shaftHeight) / 2f + StartY);
            break;
        case 4:
            points[0] = new System.Drawing.PointF(StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[1] = new System.Drawing.PointF(headX + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
            points[2] = new System.Drawing.PointF(headX + StartX, StartY);
            points[3] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
            points[4] = new System.Drawing.PointF(headX + StartX, bounds.Height + StartY);
            points[5] = new System.Drawing.PointF(headX + StartX, bounds.Height - (bounds.Height - shaftHeight) / 2f + StartY);
            points[6] = new System.Drawing.PointF(StartX, bounds.Height - (bounds.Height - shaftHeight) / 2f + StartY);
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
