/// <summary>
/// Builds a GlyphData from outline and hint calls. Hint ranges and path geometry are shifted by the
/// glyph's MinX or MinY and gathered into the current TokenRuleCollection. Contour points are bound
/// to that collection and appended to the glyph's Contours storage. StartNewBlock and Reset move
/// the current collection into the glyph's Metrics, and SetPosition should come before any call
/// that reads MinX or MinY.
/// </summary>
internal class ContentStream2
{
    private TokenRuleCollection current;
    private GlyphData target;

    public ContentStream2(GlyphData glyph)
    {
        this.current = new TokenRuleCollection();
        this.target = glyph;
        glyph.Flags(1000);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GlyphData Target()
    {
        return this.target;
    }

    public void SetPosition(double x, double y)
    {
        this.Target().MinX(x);
        this.Target().MinY(y);
    }

    public void SetSize(double advance, double ascent)
    {
        this.Target().Advance(advance);
        this.Target().Ascent(ascent);
    }

    public void Reset()
    {
        if (this.current != null)
        {
            // Reset leaves current null, so any later call that adds to current throws until a new
            // collection exists. The null check lets Reset run twice without adding null to
            // Metrics.
            this.Target().Metrics().Add(this.current);
        }
        this.current = null;
    }

    public void MultiplyMatrices(double[][] first, double[][] second)
    {
        // Both arrays are changed in place. Even-indexed entries in each row of first get MinY
        // added, and those in second get MinX. With MinY 10, the row [5, 3, 7] becomes [15, 3,
        // 17].
        for (int row = 0; row < first.Length; row++)
        {
            for (int column = 0; column < first[row].Length; column++)
            {
                if (column % 2 == 0)
                    first[row][column] = first[row][column] + this.Target().MinY();
            }
        }
        for (int row = 0; row < second.Length; row++)
        {
            for (int column = 0; column < second[row].Length; column++)
            {
                if (column % 2 == 0)
                    second[row][column] = second[row][column] + this.Target().MinX();
            }
        }
        PathGeometry2 geometry = new PathGeometry2(first, second);
        this.current.Add(geometry);
    }

    public void AddShiftedPoint(double position, double width)
    {
        // StemRange positions are offset by MinY and ToleranceRange positions by MinX, the same
        // axes MultiplyMatrices uses for first and second.
        this.current.Add(new StemRange(position + this.Target().MinY(), width));
    }

    public void AddOffsetPoint(double position, double width)
    {
        this.current.Add(new ToleranceRange(position + this.Target().MinX(), width));
    }

    public void StartNewBlock()
    {
        // Unlike Reset, this adds current even when it is null, then starts a new empty
        // collection.
        this.Target().Metrics().Add(this.current);
        this.current = new TokenRuleCollection();
    }

    public void AddSegment(SegmentOffset offset)
    {
        ICloneableSink point = new Vertex(offset.OffsetX(), offset.OffsetY());
        // Each point is tied to whichever collection is current at the time of the call, so points
        // added after StartNewBlock belong to the new block.
        point.SetPoint(this.current);
        this.Target().Contours().Storage().Add(point);
    }

    public void AddBlock(Point2D position)
    {
        ICloneableSink point = new MovablePoint(position.X, position.Y);
        point.SetPoint(this.current);
        this.Target().Contours().Storage().Add(point);
    }

    public void AddShape(ReadOnlyMatrix matrix)
    {
        ICloneableSink shape = new AffineMatrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.Dx, matrix.Dy);
        shape.SetPoint(this.current);
        this.Target().Contours().Storage().Add(shape);
    }

    public void AddGlyph(Bounds2 bounds)
    {
        ICloneableSink point = new BoundsPoint(bounds.GetMin(), bounds.GetMax());
        point.SetPoint(this.current);
        this.Target().Contours().Storage().Add(point);
    }

    internal void AppendAll(Outline outline)
    {
        // Adds the outline's own sink objects, so both outlines then hold the same instances.
        foreach (ICloneableSink point in outline.Storage())
        {
            this.Target().Contours().Storage().Add(point);
        }
    }

    internal void AppendOffset(Outline outline, double dx, double dy)
    {
        foreach (ICloneableSink point in outline.Storage())
        {
            // MoveTo is applied to the object Copy returns, not to the source sink.
            ICloneableSink copy = point.Copy();
            copy.MoveTo(dx, dy);
            this.Target().Contours().Storage().Add(copy);
        }
    }
}
