/*
 * Geometry helpers for drawing: a four-corner hot-point quad that shrinks toward a fixed center
 * and reports averaged bounds, a registry of shapes by id, a wrapper that opens a Graphics on an
 * image, saves its text, interpolation, transform and clip settings and reapplies them on Restore
 * or Dispose, and a rectangular grid cell with containment, overlap and tiling counts. The quad's
 * center is set once and Scale does not move it. GraphicsState2's drawing methods only work until
 * Restore runs, because Restore nulls the Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class PdfAnnotationHotPoints
{
    private PointF corner1 = PointF.Empty;
    private PointF corner2 = PointF.Empty;
    private PointF corner3 = PointF.Empty;
    private PointF corner4 = PointF.Empty;
    private PointF center = PointF.Empty;

    public PdfAnnotationHotPoints(PointF first, PointF second, PointF third, PointF fourth)
    {
        corner1 = first;
        corner2 = second;
        corner3 = third;
        corner4 = fourth;
        // Center is the midpoint of the corner1 to corner3 diagonal and is computed only here, so
        // every later Scale shrinks toward this original center.
        center = new PointF((corner1.X + corner3.X) / 2f, (corner1.Y + corner3.Y) / 2f);
    }

    /// <summary>
    /// Factor 0 leaves the corners unchanged and factor 1 collapses them all onto the center.
    /// </summary>
    public void Scale(float factor)
    {
        corner1 = ScalePoint(corner1, factor);
        corner2 = ScalePoint(corner2, factor);
        corner3 = ScalePoint(corner3, factor);
        corner4 = ScalePoint(corner4, factor);
    }

    public RectangleF GetBounds()
    {
        // Each edge is the average of the two corners on that side, which fits corner1 top-left,
        // corner2 bottom-left, corner3 bottom-right and corner4 top-right; for example, corner1.X
        // 0 and corner2.X 2 give left 1.
        float left = (corner1.X + corner2.X) / 2f;
        float top = (corner1.Y + corner4.Y) / 2f;
        float right = (corner4.X + corner3.X) / 2f;
        float bottom = (corner2.Y + corner3.Y) / 2f;
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    private PointF ScalePoint(PointF point, float factor)
    {
        // Moves the point toward the center by factor times its offset: X 10, center X 0 and
        // factor 0.25 give 10 - 2.5 = 7.5, while a negative factor pushes the point outward.
        float x = point.X - (point.X - center.X) * factor;
        float y = point.Y - (point.Y - center.Y) * factor;
        return new PointF(x, y);
    }

    public PointF Corner1
    {
        get { return corner1; }
    }

    public PointF Corner2
    {
        get { return corner2; }
    }

    public PointF Corner3
    {
        get { return corner3; }
    }

    public PointF Corner4
    {
        get { return corner4; }
    }

    public PointF Center
    {
        get { return center; }
    }

    public PointF[] Corners
    {
        // A new array is built on each call, so changing it does not alter the stored corners.
        get { return new PointF[] { corner1, corner2, corner3, corner4 }; }
    }
}

internal class ShapeRegistry
{
    private readonly AttributeMap entries = new AttributeMap();

    internal void Add(Shape shape)
    {
        // Shapes are keyed by their GetId value, which is the id Get looks up.
        entries.Add(shape.GetId(), shape);
    }

    internal Shape Get(int id)
    {
        // The stored value is cast back to Shape.
        return (Shape)entries.Get(id);
    }
}

internal class GraphicsState2 : IDisposable
{
    public static FontMetrics Default;
    private readonly Region clip;
    private readonly TextRenderingHint textRenderingHint;
    private readonly InterpolationMode interpolationMode;
    private readonly Matrix transform;
    private Graphics graphics;

    public GraphicsState2(Bitmap2 bitmap) : this((Image)bitmap.GetImage())
    {
    }

    public GraphicsState2(Image image)
    {
        // The settings are read right after the Graphics is created, so Restore reapplies this
        // starting state; Transform and Clip hand back copies, which Restore disposes.
        graphics = Graphics.FromImage(image);
        textRenderingHint = graphics.TextRenderingHint;
        interpolationMode = graphics.InterpolationMode;
        transform = graphics.Transform;
        clip = graphics.Clip;
    }

    public void Dispose()
    {
        Restore();
        GC.SuppressFinalize(this);
    }

    public void Restore()
    {
        // Nulling graphics at the end makes a second Restore or Dispose do nothing.
        if (graphics != null)
        {
            graphics.Clip = clip;
            graphics.Transform = transform;
            graphics.InterpolationMode = interpolationMode;
            graphics.TextRenderingHint = textRenderingHint;
            graphics.Dispose();
            clip.Dispose();
            transform.Dispose();
            graphics = null;
        }
    }

    public void SetDefaults()
    {
        SetTextQuality();
    }

    public void UseHighQualitySmoothing()
    {
        graphics.SmoothingMode = SmoothingMode.HighQuality;
    }

    public void SetTextQuality()
    {
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
    }

    public void UseHighQualityInterpolation()
    {
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
    }

    public void Scale(float factor)
    {
        // This multiplies into the current transform, so two calls with 2 give a scale of 4.
        graphics.ScaleTransform(factor, factor);
    }

    public void FillBox(ColorValue2 color, float x, float y, float width, float height)
    {
        // A new brush is created and disposed for each fill.
        using (Brush brush = new SolidBrush(color.ToColor()))
        {
            graphics.FillRectangle(brush, x, y, width, height);
        }
    }

    public Graphics GetGraphics()
    {
        // This is the live Graphics owned by this wrapper, and it is null after Restore.
        return graphics;
    }
}

internal class GridCell : ContentElement
{
    internal RectangleF Bounds;
    internal int Slot;
    internal int ParentIndex = -1;

    internal GridCell(float x, float y, float width, float height)
    {
        Bounds.X = x;
        Bounds.Y = y;
        Bounds.Width = width;
        Bounds.Height = height;
    }

    internal GridCell(RectangleF bounds)
    {
        Bounds = bounds;
    }

    /// <summary>
    /// True when this cell lies inside other's bounds with edges included, not the reverse.
    /// </summary>
    public bool Contains(GridCell other)
    {
        RectangleF outer = other.Bounds;
        return Bounds.X >= outer.X
            && Bounds.Y >= outer.Y
            && Bounds.Right <= outer.Right
            && Bounds.Bottom <= outer.Bottom;
    }

    public int CountOverlaps(GridCell other)
    {
        RectangleF unit = other.Bounds;
        RectangleF tile = default(RectangleF);
        int count = 0;
        // Tiles of other's size are laid out from other's origin, and the +2 adds spare columns
        // and rows: width 10 over tile width 4 gives 10/4 + 2 = 4.5, so columns 0 to 4 are
        // scanned. Unit width and height must be nonzero.
        for (int column = 0; column < Bounds.Width / unit.Width + 2f; column++)
        {
            for (int row = 0; row < Bounds.Height / unit.Height + 2f; row++)
            {
                tile.X = unit.X + unit.Width * column;
                tile.Y = unit.Y + unit.Height * row;
                tile.Width = unit.Width;
                tile.Height = unit.Height;
                if (Overlaps(tile, Bounds))
                {
                    count++;
                }
                // Stops once a tile lies both right of and below this cell, since no later tile in
                // the scan can overlap it.
                if (tile.Left > Bounds.Right && tile.Top > Bounds.Bottom)
                {
                    return count;
                }
            }
        }
        return count;
    }

    private static bool Overlaps(RectangleF first, RectangleF second)
    {
        RectangleF intersection = new RectangleF(first.Location, first.Size);
        intersection.Intersect(second);
        // Shared areas of 1 unit or less in either dimension do not count, so touching edges and
        // thin slivers are ignored; Intersect leaves an empty rectangle when there is no overlap.
        return intersection.Size.Height > 1f && intersection.Size.Width > 1f;
    }

    public bool Intersects(GridCell other)
    {
        RectangleF intersection = new RectangleF(other.Bounds.Location, other.Bounds.Size);
        intersection.Intersect(Bounds);
        // Uses the same more-than-1 threshold as Overlaps.
        return intersection.Size.Height > 1f && intersection.Size.Width > 1f;
    }

    public override void Visit(IShapeVisitor visitor)
    {
    }
}
