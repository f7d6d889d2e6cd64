/// <summary>
/// Outlines a jagged, irregular star as one closed polygon of 28 fixed vertices placed inside a
/// given rectangle.
/// </summary>
internal class StarShapeElement : ShapeRenderer4
{

internal StarShapeElement(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
{
}

internal override System.Drawing.Drawing2D.GraphicsPath
    CreatePath(System.Drawing.RectangleF bounds)
{
    // Bounding rectangle
    var cx = bounds.X;
    var cy = bounds.Y;
    var cw = bounds.Width;
    var ch = bounds.Height;

    // Each vertex is a fixed fraction of the width and height added to the corner, so the outline
    // scales with the rectangle and ignores adjustments. In a 200 × 100 box at the origin, the
    // first vertex is (11.14, 38.32). The outline touches the top at the seventh vertex, the right
    // at the eleventh, the bottom at the twenty-third and the left at the twenty-seventh.
    System.Drawing.PointF[] Points =
    {
        new System.Drawing.PointF{ X=cx + 0.0557f * cw, Y=cy + 0.3832f * ch },
        new System.Drawing.PointF{ X=cx + 0.2516f * cw, Y=cy + 0.3641f * ch },
        new System.Drawing.PointF{ X=cx + 0.2103f * cw, Y=cy + 0.1712f * ch },
        new System.Drawing.PointF{ X=cx + 0.3979f * cw, Y=cy + 0.2962f * ch },
        new System.Drawing.PointF{ X=cx + 0.4516f * cw, Y=cy + 0.0898f * ch },
        new System.Drawing.PointF{ X=cx + 0.5320f * cw, Y=cy + 0.2038f * ch },
        new System.Drawing.PointF{ X=cx + 0.6866f * cw, Y=cy + 0f * ch }, new System.Drawing.PointF{ X=cx + 0.6742f * cw, Y=cy + 0.2690f * ch },
        new System.Drawing.PointF{ X=cx + 0.8351f * cw, Y=cy + 0.1495f * ch },
        new System.Drawing.PointF{ X=cx + 0.7588f * cw, Y=cy + 0.3044f * ch },
        new System.Drawing.PointF{ X=cx + 1f * cw, Y=cy + 0.3098f * ch },
        new System.Drawing.PointF{ X=cx + 0.7876f * cw, Y=cy + 0.4375f * ch },
        new System.Drawing.PointF{ X=cx + 0.8474f * cw, Y=cy + 0.5245f * ch },
        new System.Drawing.PointF{ X=cx + 0.7588f * cw, Y=cy + 0.5734f * ch },
        new System.Drawing.PointF{ X=cx + 0.8742f * cw, Y=cy + 0.7228f * ch },
        new System.Drawing.PointF{ X=cx + 0.6784f * cw, Y=cy + 0.6658f * ch },
        new System.Drawing.PointF{ X=cx + 0.6928f * cw, Y=cy + 0.8043f * ch },
        new System.Drawing.PointF{ X=cx + 0.5649f * cw, Y=cy + 0.7391f * ch },
        new System.Drawing.PointF{ X=cx + 0.5402f * cw, Y=cy + 0.875f * ch },
        new System.Drawing.PointF{ X=cx + 0.4598f * cw, Y=cy + 0.8043f * ch },
        new System.Drawing.PointF{ X=cx + 0.4062f * cw, Y=cy + 0.913f * ch },
        new System.Drawing.PointF{ X=cx + 0.3505f * cw, Y=cy + 0.8397f * ch },
        new System.Drawing.PointF{ X=cx + 0.2287f * cw, Y=cy + 1f * ch },
        new System.Drawing.PointF{ X=cx + 0.2247f * cw, Y=cy + 0.8451f * ch },
        new System.Drawing.PointF{ X=cx + 0.0619f * cw, Y=cy + 0.8261f * ch },
        new System.Drawing.PointF{ X=cx + 0.1567f * cw, Y=cy + 0.712f * ch },
        new System.Drawing.PointF{ X=cx + 0f * cw, Y=cy + 0.5978f * ch },
        new System.Drawing.PointF{ X=cx + 0.1835f * cw, Y=cy + 0.538f * ch },
    };

    System.Drawing.Drawing2D.GraphicsPath result =
        new System.Drawing.Drawing2D.GraphicsPath();
    // AddPolygon joins the last vertex back to the first. The 28 points therefore give 28 edges
    // and a closed figure, with coordinates kept fractional rather than truncated.
    result.AddPolygon(Points);

    return result;
}

}
