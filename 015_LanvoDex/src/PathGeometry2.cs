/*
 * Describes a path as a list of PathBuilder4 figures handed to hvi, which the code reads back
 * through hvg(index) up to hvh(). The path also carries a pen, brush, outline, fill rule, a link
 * to a next geometry and a transform matrix. Static factories build common shapes, such as
 * polylines, rectangles, lines, a cubic curve, a four-segment ellipse and a 2x2 dot. Each factory
 * adds one figure. Accept visits only geometries that hold figures, and CopyWith duplicates the
 * attributes, cloning the figures only on request.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal partial class PathGeometry2 : PathElementGroup, IProviderFactory
{
    private PenSettings penSettings;
    private PsBrush style;
    private PsHyperlink outline;
    private FillMode fillRule;
    /// <summary>
    /// CopyWith shares this reference with the copy instead of copying the linked geometry.
    /// </summary>
    private PathGeometry2 next;
    /// <summary>
    /// Only stored and copied here. ApplyEffect takes its own matrix argument and does not read or
    /// set this field.
    /// </summary>
    private TransformMatrix effect;

    public PathGeometry2()
    {
    }

    public PathGeometry2(PenSettings pen)
    {
        penSettings = pen;
    }

    public PathGeometry2(RectangleF rect)
    {
        // The figure starts at the top-left corner and lists the other three corners as right-top,
        // right-bottom and left-bottom. These are the same points that FromRect produces.
        PathBuilder4 builder = new PathBuilder4(rect.Location);
        builder.IsClosed = true;
        hvi(builder);
        PointListElement points = new PointListElement(new float[]
        {
            rect.Right,
            rect.Top,
            rect.Right,
            rect.Bottom,
            rect.Left,
            rect.Bottom
        });
        builder.hvi(points);
    }

    #region Properties

    [SpecialName]
    public PenSettings Matrix()
    {
        return penSettings;
    }

    [SpecialName]
    public void Matrix(PenSettings value)
    {
        penSettings = value;
    }

    // Options: the 062 renderers' name (PageRenderer4/5, EffectRendererBase, PathFill2, MarkerRenderer) for the pen pair Matrix.
    public PenSettings Options()
    {
        return Matrix();
    }

    public void Options(PenSettings value)
    {
        Matrix(value);
    }

    [SpecialName]
    public PsBrush Style()
    {
        return style;
    }

    [SpecialName]
    public void Style(PsBrush value)
    {
        style = value;
    }

    [SpecialName]
    public PsHyperlink Outline()
    {
        return outline;
    }

    [SpecialName]
    public void Outline(PsHyperlink value)
    {
        outline = value;
    }

    [SpecialName]
    public FillMode FillRule()
    {
        return fillRule;
    }

    [SpecialName]
    public void FillRule(FillMode value)
    {
        fillRule = value;
    }

    // FillMode: the 062 renderers' name (GraphicsPathVisitor: new GraphicsPath(shape.FillMode()); PageRenderer4: clip handle FillMode(mode)) for the fill rule pair FillRule.
    public FillMode FillMode()
    {
        return FillRule();
    }

    public void FillMode(FillMode value)
    {
        FillRule(value);
    }

    [SpecialName]
    public bool IsLastFigureClosed()
    {
        // Only the last figure counts. An empty geometry reports false; otherwise the result is
        // the IsClosed flag of the figure at index hvh() - 1.
        PathBuilder4 last = null;
        if (hvh() > 0)
        {
            last = (PathBuilder4)hvg(hvh() - 1);
        }

        if (last == null)
        {
            return false;
        }

        return last.IsClosed;
    }

    [SpecialName]
    public PathGeometry2 Next()
    {
        return next;
    }

    [SpecialName]
    public void Next(PathGeometry2 value)
    {
        next = value;
    }

    [SpecialName]
    public TransformMatrix Effect()
    {
        return effect;
    }

    [SpecialName]
    public void Effect(TransformMatrix value)
    {
        effect = value;
    }
    #endregion

    public override void Accept(Dispatcher visitor)
    {
        // An empty geometry is skipped entirely, so the visitor sees neither Visit nor Process for
        // it. Otherwise Visit runs before the base hvg pass and Process after it.
        if (hvh() > 0)
        {
            visitor.Visit(this);
            base.hvg(visitor);
            visitor.Process(this);
        }
    }

    public static PathGeometry2 FromPoints(PointF[] points, bool closed)
    {
        PathGeometry2 geometry = new PathGeometry2();
        geometry.hvi(PathBuilder4.FromPoints(points, closed));
        return geometry;
    }

    public static PathGeometry2 FromCubic(PointF start, PointF control, PointF end)
    {
        PathGeometry2 geometry = new PathGeometry2();
        // After the start point, the flat list holds three x,y pairs: control, end, and start
        // again. For example, start (0,0), control (5,10) and end (10,0) give {5,10, 10,0, 0,0}.
        PathBuilder4 builder = new PathBuilder4(start);
        builder.IsClosed = true;
        geometry.hvi(builder);
        PointListElement points = new PointListElement(new float[]
        {
            control.X,
            control.Y,
            end.X,
            end.Y,
            start.X,
            start.Y
        });
        builder.hvi(points);
        return geometry;
    }

    public static PathGeometry2 FromRect2(RectangleF rect)
    {
        PathGeometry2 geometry = new PathGeometry2();
        geometry.hvi(PathBuilder4.FromRectangle(rect));
        return geometry;
    }

    // FromRectangleSegment: the 062 metafile renderers' name (PageRenderer5, RecordScaler; 015 ScaledMetafilePlayer calls FromRect2 at the same steps) for FromRect2.
    public static PathGeometry2 FromRectangleSegment(RectangleF rect)
    {
        return FromRect2(rect);
    }

    /// <summary>
    /// Uses the three-corner list. FromRect2, by contrast, goes through PathBuilder4.FromRectangle.
    /// </summary>
    public static PathGeometry2 FromRect(RectangleF rect)
    {
        return FromRectOption(rect, false);
    }

    public static PathGeometry2 FromRectOption(RectangleF rect, bool includeStart)
    {
        PathGeometry2 geometry = new PathGeometry2();
        PathBuilder4 builder = new PathBuilder4(rect.Location);
        builder.IsClosed = true;
        geometry.hvi(builder);
        PointListElement points;
        // Without includeStart, the top-left corner appears only as the start point. With it, that
        // corner is also the first pair listed, so rect (0,0,10,5) gives {0,0, 10,0, 10,5, 0,5}.
        if (!includeStart)
        {
            points = new PointListElement(new float[]
            {
                rect.Right,
                rect.Top,
                rect.Right,
                rect.Bottom,
                rect.Left,
                rect.Bottom
            });
        }
        else
        {
            points = new PointListElement(new float[]
            {
                rect.Left,
                rect.Top,
                rect.Right,
                rect.Top,
                rect.Right,
                rect.Bottom,
                rect.Left,
                rect.Bottom
            });
        }

        builder.hvi(points);
        return geometry;
    }

    public static PathGeometry2 FromRectMatrix(RectangleF rect, PenSettings pen)
    {
        PathGeometry2 geometry = FromRect2(rect);
        geometry.Matrix(pen);
        return geometry;
    }

    public static PathGeometry2 FromLine(PointF start, PointF end)
    {
        PathGeometry2 geometry = new PathGeometry2();
        geometry.hvi(PathBuilder4.FromLine(start, end));
        return geometry;
    }

    /// <summary>
    /// Unlike FromLine, this builds the figure directly. The list repeats start before end, so
    /// (1,2) to (3,4) gives {1,2, 3,4}, and the figure is left open.
    /// </summary>
    public static PathGeometry2 FromLine2(PointF start, PointF end)
    {
        PathGeometry2 geometry = new PathGeometry2();
        PathBuilder4 builder = new PathBuilder4(start);
        geometry.hvi(builder);
        PointListElement points = new PointListElement(new float[]
        {
            start.X,
            start.Y,
            end.X,
            end.Y
        });
        builder.hvi(points);
        return geometry;
    }

    public static PathGeometry2 FromEllipse(RectangleF rect)
    {
        float kappa = 0.2761424f;
        PathGeometry2 geometry = new PathGeometry2();
        PathBuilder4 builder = new PathBuilder4(rect.Location);
        builder.IsClosed = true;
        geometry.hvi(builder);
        // The offset scales with each side, so a 100 by 60 rect at the origin gives offsets of
        // about 27.6 and 16.6 around the center (50,30).
        PointF offset = new PointF(rect.Width * kappa, rect.Height * kappa);
        PointF center = new PointF(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
        // The 13 points run left-middle (0), top-middle (3), right-middle (6), bottom-middle (9)
        // and back to left-middle (12). Each middle of a side sits between two points moved by the
        // offset along that side.
        PointF[] points = new PointF[13];
        points[0].X = rect.Left;
        points[1].X = rect.Left;
        points[11].X = rect.Left;
        points[12].X = rect.Left;
        points[5].X = rect.Right;
        points[6].X = rect.Right;
        points[7].X = rect.Right;
        points[2].X = center.X - offset.X;
        points[10].X = center.X - offset.X;
        points[4].X = center.X + offset.X;
        points[8].X = center.X + offset.X;
        points[3].X = center.X;
        points[9].X = center.X;
        points[2].Y = rect.Top;
        points[3].Y = rect.Top;
        points[4].Y = rect.Top;
        points[8].Y = rect.Bottom;
        points[9].Y = rect.Bottom;
        points[10].Y = rect.Bottom;
        points[7].Y = center.Y + offset.Y;
        points[11].Y = center.Y + offset.Y;
        points[1].Y = center.Y - offset.Y;
        points[5].Y = center.Y - offset.Y;
        points[0].Y = center.Y;
        points[12].Y = center.Y;
        points[6].Y = center.Y;
        ObjectList segments = new ObjectList();
        // Steps i = 0, 3, 6, 9 build four quads. TopLeft is the segment's first point, TopRight
        // and BottomLeft are the two middle points, and BottomRight is its last point, which is
        // also the next quad's TopLeft.
        for (int i = 0; i < 12; i += 3)
        {
            PointQuad quad = new PointQuad();
            quad.TopLeft = points[i];
            quad.TopRight = points[i + 1];
            quad.BottomLeft = points[i + 2];
            quad.BottomRight = points[i + 3];
            segments.Add(quad);
        }

        builder.hvi(segments);
        // The constructor started the figure at the rect's top-left corner, which is not on the
        // curve. The start point is reset here to points[0], where the first segment begins.
        builder.StartPoint = points[0];
        return geometry;
    }

    public static PathGeometry2 FromDot(PointF point, PenSettings pen)
    {
        // Builds a 2 by 2 square centered on the point, so (10,10) covers (9,9) to (11,11).
        PathGeometry2 geometry = FromRect2(new RectangleF(point.X - 1f, point.Y - 1f, 2f, 2f));
        geometry.Matrix(pen);
        return geometry;
    }

    public void ApplyEffect(TransformMatrix matrix)
    {
        // Hands the matrix to every figure's AcceptVisitor in index order. The geometry's own
        // attributes are left unchanged.
        for (int i = 0; i < hvh(); i++)
        {
            PathBuilder4 builder = (PathBuilder4)hvg(i);
            builder.AcceptVisitor(matrix);
        }
    }

    public PathGeometry2 Duplicate()
    {
        return this.CopyWith(true);
    }

    public PathGeometry2 CopyWith(bool deep)
    {
        // The pen, brush, outline, next link and effect are copied as references and shared with
        // the original.
        PathGeometry2 copy = new PathGeometry2();
        copy.penSettings = penSettings;
        copy.style = style;
        copy.outline = outline;
        copy.next = next;
        copy.effect = effect;
        copy.FillRule(fillRule);
        // When deep is false, the copy holds no figures at all, so it has attributes but is empty
        // and Accept will skip it.
        if (deep)
        {
            for (int i = 0; i < hvh(); i++)
            {
                PathBuilder4 builder = (PathBuilder4)hvg(i);
                copy.hvi(builder.Clone());
            }
        }

        return copy;
    }

    /// <summary>
    /// Returns the same deep copy as Duplicate, typed as PathElement2 for the override.
    /// </summary>
    public override PathElement2 Clone()
    {
        return Duplicate();
    }
}
