/// <summary>
/// Draws a shape made of five GDI+ paths, filling and then stroking each path inside the shape's
/// content rectangle before handing off to the base content renderer. Draw reads the offset and
/// content size, builds one brush over the whole bounding rectangle and one pen, then asks
/// BuildPath for parts 0 through 4. BuildPath derives a corner size from the first adjustment value
/// and the shorter side, then switches on Shape.Direction. Each of the four directions draws the
/// same outline mirrored into a different corner, so part numbers keep their meaning across
/// directions. Part 0 is the main body outline. Parts 1–4 are the smaller pieces made of arcs and
/// lines.
/// </summary>
internal class CornerCutShape2 : ShapeRenderer3
{
    internal CornerCutShape2(Canvas context, float left, float top, LayoutItem shape)
        : base(context, left, top, shape)
    {
    }
    internal override void Draw()
    {
        float left = Shape.OffsetX();
        float top = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        // The brush is created from a path of the full bounding rectangle rather than from any
        // single part. All five parts therefore share one brush, laid out over the whole shape.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
        boundsPath.AddRectangle(bounds);
        System.Drawing.Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), boundsPath);
        System.Drawing.Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        // Each call builds a new GraphicsPath from the same geometry, so the five parts always
        // agree on corner size and direction.
        System.Drawing.Drawing2D.GraphicsPath path0 = this.BuildPath(left, top, width, height, 0);
        System.Drawing.Drawing2D.GraphicsPath path1 = this.BuildPath(left, top, width, height, 1);
        System.Drawing.Drawing2D.GraphicsPath path2 = this.BuildPath(left, top, width, height, 2);
        System.Drawing.Drawing2D.GraphicsPath path3 = this.BuildPath(left, top, width, height, 3);
        System.Drawing.Drawing2D.GraphicsPath path4 = this.BuildPath(left, top, width, height, 4);
        // Filling is skipped entirely for no-fill styles. Stroking below is decided separately, so
        // a shape can have an outline with no fill, or a fill with no outline.
        if (!Shape.LayoutHandler().IsNoFill())
        {
            // Parts are filled in the order 0, 1, 3, 2, 4, so part 2 is painted after part 3
            // wherever they overlap. Stroking below uses plain numeric order.
            Target.FillPath(brush, path0);
            Target.FillPath(brush, path1);
            Target.FillPath(brush, path3);
            Target.FillPath(brush, path2);
            Target.FillPath(brush, path4);
        }
        if (!Shape.PaddingCalc().IsNoLine())
        {
            Target.DrawPath(pen, path0);
            Target.DrawPath(pen, path1);
            Target.DrawPath(pen, path2);
            Target.DrawPath(pen, path3);
            Target.DrawPath(pen, path4);
        }
        // Every path and the pen are disposed before RenderContent runs. The pen is checked for
        // null because CreatePen's result is not assumed non-null.
        path0.Dispose();
        path1.Dispose();
        path2.Dispose();
        path3.Dispose();
        path4.Dispose();
        if (pen != null) pen.Dispose();
        boundsPath.Dispose();
        // RenderContent runs only after all five parts have been filled and stroked.
        base.RenderContent();
    }
    /// <summary>
    /// Returns one part of the outline, selected by part (0–4). Any part value outside 0–3 takes
    /// the final branch, so it yields the same path as 4. A Direction outside 1–4 matches no case
    /// and returns an empty path.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath BuildPath(float x, float y, float width, float height, int part)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float adjusted = 0f;
        // Adjustments[0] scales the corner size in units of 1/100000 of the shorter content side.
        // For example, 25000 on a 200×100 shape gives 25000×100/100000 = 25.
        if (Shape.placement != null && Shape.placement.Adjustments.Count > 0)
        {
            adjusted = System.Convert.ToSingle(Shape.placement.Adjustments[0]) * ((Shape.ContentWidth() > Shape.ContentHeight()) ? Shape.ContentHeight() : Shape.ContentWidth()) / 100000f;
        }
        else
        {
            // With no adjustment, a fixed factor of 13630 is used. On a 200×100 shape this gives
            // 13630×100/100000 = 13.63.
            adjusted = 13630f * ((Shape.ContentWidth() > Shape.ContentHeight()) ? Shape.ContentHeight() : Shape.ContentWidth()) / 100000f;
        }
        float size = adjusted;
        // Direction picks which corner holds the large quarter-circle feature. Case 1 uses
        // top-right, case 2 bottom-right, case 3 bottom-left and case 4 top-left. Each case
        // mirrors case 1's coordinates accordingly.
        int direction = Shape.Direction;
        switch (direction)
        {
            case 1:
                if (part == 0)
                {
                    // GDI+ angles run clockwise from the positive x axis because y grows downward.
                    // This arc therefore goes from the right edge (x+width, y+size/2) down to the
                    // bottom point (x+width-size/2, y+size). Consecutive segments in one figure
                    // are joined by straight lines automatically.
                    graphicsPath.AddArc(x + width - size, y, size, size, 0f, 90f);
                    graphicsPath.AddLine(x + width - size / 2f, y + size, x + size / 2f, y + size);
                    // A negative sweep runs counterclockwise. Starting at 270 (the top point), it
                    // swings around the left side to (x+size/2, y+2·size), forming a half circle
                    // down the left edge.
                    graphicsPath.AddArc(x, y + size, size, size, 270f, -180f);
                    graphicsPath.AddLine(x + size / 2f, y + 2f * size, x + size / 2f, y + 1.5f * size);
                    // A half-size circle spans from its left point (x+size/2, y+1.5·size) over the
                    // top to (x+size, y+1.5·size). The next AddLine then continues down from there
                    // along x+size.
                    graphicsPath.AddArc(x + 0.5f * size, y + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.AddLine(x + size, y + height - size, x + width - size / 2f, y + height - size);
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 90f, -90f);
                    // The figure ends at (x+width, y+size/2), the start of the first arc, but it
                    // is not closed. FillPath closes it implicitly, while DrawPath strokes it
                    // open.
                    graphicsPath.AddLine(x + width, y + height - 1.5f * size, x + width, y + size / 2f);
                }
                else if (part == 1)
                {
                    // Upper half of the small circle sitting inside the top-right corner box.
                    graphicsPath.AddArc(x + width - size, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    // StartFigure stops GDI+ from joining the arc's end to the following lines.
                    // The three lines then form a separate open bracket from (x+width-size/2,
                    // y+size/2) down, across to x+width-size and back up.
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - size / 2f, y + size / 2f, x + width - size / 2f, y + size);
                    graphicsPath.AddLine(x + width - size / 2f, y + size, x + width - size, y + size);
                    graphicsPath.AddLine(x + width - size, y + size, x + width - size, y + size / 2f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + width - size, y + 0.25f * size, size / 2f, size / 2f, 0f, 180f);
                    // A 270° sweep from 180 traces most of the top-right circle. Combined with the
                    // small lower half-arc before it, this gives the rolled corner seen in part 0.
                    graphicsPath.AddArc(x + width - size, y, size, size, 180f, 270f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - size / 2f, y + size, x + width - size / 2f, y + size / 2f);
                }
                else if (part == 3)
                {
                    // A straight run down x+size from the small arc's level to near the bottom. It
                    // then connects into a bottom half circle and returns up the left edge x.
                    graphicsPath.AddLine(x + size, y + 1.5f * size, x + size, y + height - size / 2f);
                    graphicsPath.AddArc(x, y + height - size, size, size, 0f, 180f);
                    graphicsPath.AddLine(x, y + height - size / 2f, x, y + 1.5f * size);
                    // Starting a new figure keeps the left half circle at y+size from being joined
                    // to the vertical run above.
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x, y + size, size, size, 180f, -180f);
                }
                else
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.AddArc(x, y + size, size, size, 0f, 90f);
                    // CloseFigure joins the quarter arc's end back to the small arc's start, so
                    // this is the only part that always strokes as a closed outline.
                    graphicsPath.CloseFigure();
                }
                break;
            // Same structure as case 1, flipped vertically. Every y offset is measured up from
            // y+height, and arc sweeps change sign to keep the same winding.
            case 2:
                if (part == 0)
                {
                    graphicsPath.AddArc(x + width - size, y + height - size, size, size, 0f, -90f);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + size / 2f, y + height - size);
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 90f, 180f);
                    graphicsPath.AddLine(x + size / 2f, y + height - 2f * size, x + size / 2f, y + height - 1.5f * size);
                    graphicsPath.AddArc(x + 0.5f * size, y + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.AddLine(x + size, y + size, x + width - size / 2f, y + size);
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 270f, 90f);
                    graphicsPath.AddLine(x + width, y + 1.5f * size, x + width, y + height - size / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + width - size, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size / 2f, x + width - size / 2f, y + height - size);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + width - size, y + height - size);
                    graphicsPath.AddLine(x + width - size, y + height - size, x + width - size, y + height - size / 2f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + width - size, y + height - 0.75f * size, size / 2f, size / 2f, 0f, -180f);
                    graphicsPath.AddArc(x + width - size, y + height - size, size, size, 180f, -270f);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + width - size / 2f, y + height - size / 2f);
                }
                else if (part == 3)
                {
                    graphicsPath.AddLine(x, y + height - 1.5f * size, x, y + size / 2f);
                    graphicsPath.AddArc(x, y, size, size, 180f, 180f);
                    graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + height - 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 0f, -180f);
                }
                else
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 0f, -90f);
                    graphicsPath.CloseFigure();
                }
                break;
            // Case 1 flipped both ways. Part 2 here has no trailing StartFigure line, only the two
            // arcs.
            case 3:
                if (part == 0)
                {
                    graphicsPath.AddArc(x, y + height - size, size, size, 180f, 90f);
                    graphicsPath.AddLine(x + size / 2f, y + height - size, x + width - size / 2f, y + height - size);
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 90f, -180f);
                    graphicsPath.AddLine(x + width - size / 2f, y + height - 2f * size, x + width - size / 2f, y + height - 1.5f * size);
                    graphicsPath.AddArc(x + width - size, y + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
                    graphicsPath.AddLine(x + width - size, y + size, x + size / 2f, y + size);
                    graphicsPath.AddArc(x, y + size, size, size, 270f, -90f);
                    graphicsPath.AddLine(x, y + 1.5f * size, x, y + height - size / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + size, y + height - size / 2f, x + size, y + height - size);
                    graphicsPath.AddLine(x + size, y + height - size, x + size / 2f, y + height - size);
                    graphicsPath.AddLine(x + size / 2f, y + height - size, x + size / 2f, y + height - size / 2f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + size / 2f, y + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
                    // A 270° sweep from 0 draws most of the bottom-left circle, starting at its
                    // right point.
                    graphicsPath.AddArc(x, y + height - size, size, size, 0f, 270f);
                }
                else if (part == 3)
                {
                    graphicsPath.AddLine(x + width, y + height - 1.5f * size, x + width, y + size / 2f);
                    graphicsPath.AddArc(x + width - size, y, size, size, 0f, -180f);
                    graphicsPath.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 180f, 180f);
                }
                else
                {
                    graphicsPath.AddArc(x + width - size, y + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
                    graphicsPath.AddArc(x + width - size, y + height - 2f * size, size, size, 180f, 90f);
                    graphicsPath.CloseFigure();
                }
                break;
            // Case 1 flipped horizontally. X offsets are measured in from x+width for the small
            // curl, while the large corner circle sits at (x, y).
            case 4:
                if (part == 0)
                {
                    graphicsPath.AddArc(x, y, size, size, 180f, -90f);
                    graphicsPath.AddLine(x + size / 2f, y + size, x + width - size / 2f, y + size);
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 270f, 180f);
                    graphicsPath.AddLine(x + width - size / 2f, y + 2f * size, x + width - size / 2f, y + 1.5f * size);
                    graphicsPath.AddArc(x + width - size, y + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
                    graphicsPath.AddLine(x + width - size, y + height - size, x + size / 2f, y + height - size);
                    graphicsPath.AddArc(x, y + height - 2f * size, size, size, 90f, 90f);
                    graphicsPath.AddLine(x, y + height - 1.5f * size, x, y + size / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(x + 0.5f * size, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + size);
                    graphicsPath.AddLine(x + size, y + size, x + size / 2f, y + size);
                    graphicsPath.AddLine(x + size / 2f, y + size, x + size / 2f, y + size / 2f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(x + size / 2f, y + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
                    // A negative 270° sweep runs counterclockwise from the circle's right point,
                    // mirroring case 3's clockwise sweep.
                    graphicsPath.AddArc(x, y, size, size, 0f, -270f);
                }
                else if (part == 3)
                {
                    graphicsPath.AddLine(x + width, y + 1.5f * size, x + width, y + height - size / 2f);
                    graphicsPath.AddArc(x + width - size, y + height - size, size, size, 0f, 180f);
                    graphicsPath.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + 1.5f * size);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 180f, -180f);
                }
                else
                {
                    graphicsPath.AddArc(x + width - size, y + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
                    graphicsPath.AddArc(x + width - size, y + size, size, size, 180f, -90f);
                    graphicsPath.CloseFigure();
                }
                break;
        }
        // The caller owns the returned path and must dispose it. Draw does this after stroking.
        return graphicsPath;
    }
}
