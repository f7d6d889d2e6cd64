/// <summary>
/// Static helpers append path items to the model's cache list and track the current point, which is
/// kept untransformed in the resource's policy. Each output point passes through the reporter's
/// Transform. Moves and curves update the current point before they emit anything, and
/// ExtractLastPoint closes the path back to the most recent PointD item.
/// </summary>
internal class OutlinePathBuilder
{
    public static PointD MoveRelative(IObjectModel model, double dx, double dy)
    {
        TableOptions lpio = model.Bounds().Resource;

        double x = dx;
        double y = dy;
        // Offsets the stored current point, so (5,5) with offsets (2,-1) becomes (7,4) before it
        // is transformed.
        lpio.SetPolicy(new DoublePair(lpio.GetPolicy().X + x, lpio.GetPolicy().Y + y));

        double x1;
        double y1;
        lpio.GetReporter().Transform(lpio.GetPolicy().X, lpio.GetPolicy().Y, out x1, out y1);

        PointD lobject = new PointD(x1, y1);
        lpio.GetCache().Model().AddItem(lobject);
        return lobject;
    }

    public static Size2D MoveTo(IObjectModel model, double dx, double dy)
    {
        TableOptions lpio = model.Bounds().Resource;

        double x = dx;
        double y = dy;
        // Replaces the current point outright, unlike MoveToAbsolute below, which adds the offsets
        // to it.
        lpio.SetPolicy(new DoublePair(x, y));

        double x1;
        double y1;
        lpio.GetReporter().Transform(lpio.GetPolicy().X, lpio.GetPolicy().Y, out x1, out y1);

        Size2D lobject = new Size2D(x1, y1);
        lpio.GetCache().Model().AddItem(lobject);
        return lobject;
    }

    public static Size2D MoveToAbsolute(IObjectModel model, double dx, double dy)
    {
        TableOptions lpio = model.Bounds().Resource;

        double x = dx;
        double y = dy;
        lpio.SetPolicy(new DoublePair(lpio.GetPolicy().X + x, lpio.GetPolicy().Y + y));


        double x1;
        double y1;
        lpio.GetReporter().Transform(lpio.GetPolicy().X, lpio.GetPolicy().Y, out x1, out y1);

        Size2D lobject = new Size2D(x1, y1);
        lpio.GetCache().Model().AddItem(lobject);
        return lobject;
    }

    public static AffineValues CurveTo(IObjectModel model, double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
    {
        TableOptions lpio = model.Bounds().Resource;

        double oldX = lpio.GetPolicy().X;
        double oldY = lpio.GetPolicy().Y;

        // Each control point is relative to the one before it: from (10,20) with offsets (1,2),
        // (3,4) and (5,6), c1 is (11,22), c2 is (14,26) and the end is (19,32).
        double c1x = oldX + dx1;
        double c1y = oldY + dy1;
        double c2x = c1x + dx2;
        double c2y = c1y + dy2;
        double x = c2x + dx3;
        double y = c2y + dy3;

        // Only the end point becomes the new current point, and the control points are transformed
        // but not stored.
        lpio.SetPolicy(new DoublePair(x, y));

        double x1;
        double y1;
        lpio.GetReporter().Transform(c1x, c1y, out x1, out y1);

        double x2;
        double y2;
        lpio.GetReporter().Transform(c2x, c2y, out x2, out y2);

        double x3;
        double y3;
        lpio.GetReporter().Transform(x, y, out x3, out y3);

        AffineValues lobject = new AffineValues(x1, y1, x2, y2, x3, y3);
        lpio.GetCache().Model().AddItem(lobject);
        return lobject;
    }

    #region *** Finding/Normalizing Paths ***

    internal static ClosePath ExtractLastPoint(IObjectModel model)
    {
        TableOptions lpio = model.Bounds().Resource;
        ClosePath lpiu = null;

        // Scans from newest to oldest so the latest PointD wins. Of these helpers only
        // MoveRelative records a PointD, and the method returns null if none is found. The point's
        // coordinates are already transformed and are copied into the ClosePath unchanged.
        for (int i = lpio.GetCache().Model().Count - 1; i >= 0; i--)
        {
            if (lpio.GetCache().Model().GetItem(i) is PointD)
            {
                PointD start = (PointD)lpio.GetCache().Model().GetItem(i);
                lpiu = new ClosePath(start.X(), start.Y());
                lpio.GetCache().Model().AddItem(lpiu);
                break;
            }
        }

        return lpiu;
    }

    #endregion
}
