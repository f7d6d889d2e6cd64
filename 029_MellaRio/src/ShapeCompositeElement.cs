/// <summary>
/// Draws a ribbon as five separately filled and outlined pieces: a centre band, two notched ends
/// reaching to the bottom, and two folds joining them. The constructor multiplies a mirror into the
/// canvas transform, so every drawing call made by Render is flipped as well. Render asks
/// GetPartPath for each piece by index, fills and outlines them, disposes what it created and then
/// hands over to the base class's RenderContent. Each GetPartPath call rewrites the bandHalfWidth
/// and foldHeight fields from the adjustments before building its piece.
/// </summary>
internal class ShapeCompositeElement : ShapeRenderer4
{
private float bandHalfWidth; // Half the width of the centre band
private float foldHeight; // Height of the folds below the centre band

internal ShapeCompositeElement(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
{
    // Each mirror maps within the shape's own size. For a 300 × 100 shape, Both sends (10, 20) to
    // (290, 80), Vertical to (10, 80) and Horizontal to (290, 20).
    switch (Shape.level)
    {
        case FlipType.Both: // Mirror image left-to-right and top-to-bottom 
            var mh = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, Shape.GetBounds().Width, Shape.GetBounds().Height);
            Canvas.MultiplyTransform(mh);
            mh.Dispose();
            break;

        case FlipType.Vertical: // Mirror image top-to-bottom 
            var mv = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, Shape.GetBounds().Height);
            Canvas.MultiplyTransform(mv);
            mv.Dispose();
            break;

        case FlipType.Horizontal: // Mirror image left-to-right 
            var m2 = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, Shape.GetBounds().Width, 0);
            Canvas.MultiplyTransform(m2);
            m2.Dispose();
            break;

        default:
            break;
    }
}

internal override void Render()
{
    // Get bounding rectangle
    var cx = Shape.getX(); var cy = Shape.getY(); var cw = Shape.getWidth(); var ch = Shape.getHeight();
    var r = new System.Drawing.RectangleF(cx, cy, cw, ch);

    // Brush for the whole bounds
    var p = new System.Drawing.Drawing2D.GraphicsPath();
    p.AddRectangle(r);
    GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), p);

    // Create border pen
    var pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());

    // Create graphics paths for the ribbon parts

    // Path for the centre band
    var pathCloud1 = GetPartPath(cx, cy, cw, ch, 0);
    // Pieces are painted in index order, so the ends and then the folds are drawn over the band
    // where they meet.
    var brushCloud1 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), pathCloud1);

    // Path for the left end
    var pathCloud2 = GetPartPath(cx, cy, cw, ch, 1);
    var brushCloud2 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), pathCloud2);

    // Path for the right end
    var pathCloud3 = GetPartPath(cx, cy, cw, ch, 2);
    var brushCloud3 = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), pathCloud3);

    // Path for the left fold
    var pathCloudD = GetPartPath(cx, cy, cw, ch, 3);
    var brushCloudD = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), pathCloudD, 0.8f, 0);

    // Path for the right fold
    var pathCloudE = GetPartPath(cx, cy, cw, ch, 4);
    var brushCloudE = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), pathCloudE, 0.8f, 0);

    // Draw fills
    if (!Shape.getSelectionHandler().IsVisible)
    {
        Canvas.FillPath(brushCloud1, pathCloud1);
        Canvas.FillPath(brushCloud2, pathCloud2);
        Canvas.FillPath(brushCloud3, pathCloud3);
        Canvas.FillPath(brushCloudD, pathCloudD);
        Canvas.FillPath(brushCloudE, pathCloudE);
    }

    // Draw outlines
    if (!Shape.getHandleStyle().IsActive())
    {
        Canvas.DrawPath(pen, pathCloud1);
        Canvas.DrawPath(pen, pathCloud2);
        Canvas.DrawPath(pen, pathCloud3);
        Canvas.DrawPath(pen, pathCloudD);
        Canvas.DrawPath(pen, pathCloudE);
    }

    pen?.Dispose();
    // Texture and hatch fills hand out the fill's shared brush, which stays with the fill.
    foreach (var brush in new System.Drawing.Brush[] { brushCloud1, brushCloud2, brushCloud3, brushCloudD, brushCloudE })
    {
        if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
        {
            brush?.Dispose();
        }
    }
    p.Dispose(); pathCloud1.Dispose(); pathCloud2.Dispose(); pathCloud3.Dispose(); pathCloudD.Dispose(); pathCloudE.Dispose();

    // The label is handed to the base class only after every piece is drawn, so it lies on top of
    // the ribbon.
    base.RenderContent();
}

// Given bounding rectangle, return path for given ribbon part
internal System.Drawing.Drawing2D.GraphicsPath GetPartPath(float left, float top, float width, float height, int part)
{
    // part: 0 - Centre band
    //       1 - Left end
    //       2 - Right end
    //       3 - Left fold
    //       4 - Right fold
    var graphPath = new System.Drawing.Drawing2D.GraphicsPath();

    // Calculate relative coords
    var cx = left; var cy = top; var cw = width; var ch = height;

    // Offsets from the adjustments, or the default ones
    if (Shape.canvas.Adjustments.Count == 2)
    {
        // With two adjustments, the first sets the fold height out of 21600 of the height, and the
        // second the band's half-width out of a third of the width, read inversely. Height 100
        // with 5400 gives 25; width 300 with 2700 gives 100 × 18900 / 21600 = 87.5.
        foldHeight = Shape.getHeight() * System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
        bandHalfWidth = Shape.getWidth() / 3f * System.Convert.ToSingle(21600f - ((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f;
    }
    else if (Shape.canvas.Adjustments.Count == 1)
    {
        // A single adjustment sets only the offset named by its code, 327 for the fold and 328 for
        // the band. The other offset keeps its default.
        if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327)
        {
            foldHeight = Shape.getHeight() * System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
        }
        else
        {
            foldHeight = Shape.getHeight() * 5452f / 21600f;
        }

        if (((PathToken)Shape.canvas.Adjustments[0]).Code == 328)
        {
            bandHalfWidth = Shape.getWidth() / 3f * System.Convert.ToSingle(21600f - ((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f;
        }
        else
        {
            bandHalfWidth = Shape.getWidth() / 3f * 18753f / 21600f;
        }
    }
    else
    {
        foldHeight = Shape.getHeight() * 5452f / 21600f;
        bandHalfWidth = Shape.getWidth() / 3f * 18753f / 21600f;
    }

    float x3, y3, y4;
    // With width 300, height 100 and the defaults: bandHalfWidth = 86.82, so x3 = 63.18;
    // foldHeight = 25.24, so y3 = 74.76. Since y4 = ch − y3, y4 always equals foldHeight.
    x3 = cw / 2f - bandHalfWidth;
    y3 = ch - foldHeight;
    y4 = ch - y3;

    if (part == 0) // Centre band
    {
        // The first figure runs along the band's lower edge at y3 with rounded shoulders. Their
        // arcs are 0.0555 × width wide and y4/2 tall; 0.0277 is about half that width. The second
        // figure climbs the right side, crosses the top and comes down the left side to y3 + y4/4.
        // Neither figure is closed.
        graphPath.AddArc(cx + x3, cy + y3, 0.0555f * cw, y4 / 2f, 180, 90);
        graphPath.AddLine(cx + x3 + 0.0277f * cw, cy + y3, cx + cw - 0.0277f * cw - x3, cy + y3);
        graphPath.AddArc(cx + cw - 0.0555f * cw - x3, cy + y3, 0.0555f * cw, y4 / 2f, -90, 90);
        graphPath.StartFigure();
        graphPath.AddLine(cx + cw - x3, cy + ch - (3f * y4) / 4, cx + cw - x3, cy + y4 / 4);
        graphPath.AddArc(cx + cw - 0.0555f * cw - x3, cy, 0.0555f * cw, y4 / 2f, 0, -90);
        graphPath.AddLine(cx + cw - x3 - 0.0277f * cw, cy, cx + x3 + 0.0277f * cw, cy);
        graphPath.AddArc(cx + x3, cy, 0.0555f * cw, y4 / 2f, 270, -90);
        graphPath.AddLine(cx + x3, cy + y4 / 4, cx + x3, cy + ch - (3f * y4) / 4);
    }
    else if (part == 1)        // Left end
    {
        // From the outer edge at y4 the outline goes in to the band's edge, follows the curl under
        // the band and then a half-ellipse down to the bottom. The path joins the end of each arc
        // to whatever is added next.
        graphPath.AddLine(cx, cy + y4, cx + x3, cy + y4);
        graphPath.AddLine(cx + x3, cy + y4, cx + x3, cy + ch - (3f * y4) / 4);
        graphPath.AddArc(cx + x3, cy + y3, 0.0555f * cw, y4 / 2f, 180, -90);
        graphPath.AddLine(cx + x3 + 0.0277f * cw, cy + ch - y4 / 2f, cx + x3 + 0.1f * cw, cy + ch - y4 / 2f);
        graphPath.AddArc(cx + x3 + 0.0722f * cw, cy + y3 + y4 / 2, 0.0555f * cw, y4 / 2, 270, 180);
        // The notch point lies at 0.125 of the width, halfway between y4 and the bottom, because
        // y4 + y3/2 = (ch + y4)/2; that is 62.62 at height 100 with the default fold.
        graphPath.AddLine(cx, cy + ch, cx + 0.125f * cw, cy + y4 + y3 / 2f);
        graphPath.AddLine(cx + 0.125f * cw, cy + y4 + y3 / 2f, cx, cy + y4);
        graphPath.CloseFigure();
    }
    else if (part == 2)        // Right end
    {
        // Mirror image of the left end about the vertical centre, with the notch at 0.875 of the
        // width.
        graphPath.AddLine(cx + cw, cy + y4, cx + cw - x3, cy + y4);
        graphPath.AddLine(cx + cw - x3, cy + y4, cx + cw - x3, cy + ch - (3f * y4) / 4);
        graphPath.AddArc(cx + cw - 0.0555f * cw - x3, cy + y3, 0.0555f * cw, y4 / 2f, 0, 90);
        graphPath.AddArc(cx + cw - x3 - 0.1277f * cw, cy + y3 + y4 / 2, 0.0555f * cw, y4 / 2, 270, -180);
        graphPath.AddLine(cx + cw, cy + ch, cx + 0.875f * cw, cy + y4 + y3 / 2f);
        graphPath.AddLine(cx + 0.875f * cw, cy + y4 + y3 / 2f, cx + cw, cy + y4);
        graphPath.CloseFigure();
    }
    else if (part == 3)    // Left fold
    {
        // The first arc traces the left half of the band's lower-left curl. The second runs from
        // the top to the right side of the end piece's ellipse. The separate figure rises from
        // that ellipse's right edge at x3 + 0.1277 × width up to y3, then turns back to the band's
        // shoulder.
        graphPath.AddArc(cx + x3, cy + y3, 0.0555f * cw, y4 / 2f, 270, -180);
        graphPath.AddArc(cx + x3 + 0.0722f * cw, cy + y3 + y4 / 2, 0.0555f * cw, y4 / 2, 270, 90);
        graphPath.StartFigure();
        graphPath.AddLine(cx + x3 + 0.1277f * cw, cy + ch - y4 / 4, cx + x3 + 0.1277f * cw, cy + y3);
        graphPath.AddLine(cx + x3 + 0.1277f * cw, cy + y3, cx + x3 + 0.0277f * cw, cy + y3);
    }
    else    // Right fold
    {
        graphPath.AddArc(cx + cw - 0.0555f * cw - x3, cy + y3, 0.0555f * cw, y4 / 2f, 270, 180);
        graphPath.AddArc(cx + cw - x3 - 0.1277f * cw, cy + y3 + y4 / 2f, 0.0555f * cw, y4 / 2, 270, -90);
        graphPath.StartFigure();
        graphPath.AddLine(cx + cw - x3 - 0.1277f * cw, cy + ch - y4 / 4, cx + cw - x3 - 0.1277f * cw, cy + y3);
        graphPath.AddLine(cx + cw - x3 - 0.1277f * cw, cy + y3, cx + cw - x3 - 0.0277f * cw, cy + y3);
    }
    // Each call returns a new path; Render disposes all five.
    return graphPath;
}

}
