/// <summary>
/// Measures the overall rectangle covered by a tree of page items: MeasureBounds sends this visitor
/// through the tree, and each leaf item adds its rectangle to a running union. Layout elements,
/// text nodes and lines open a level on Enter and close it on Exit, pushing a clip rectangle and a
/// matrix at index depth-1. Each added rectangle is mapped outward from the innermost level: it is
/// clipped, then transformed into the parent's coordinates. Open lines also push an inflation that
/// widens every rectangle added inside them, so each Visit must be paired with its Leave.
/// </summary>
internal class BoundsMeasurer : ExportState
{
    /// <summary>
    /// One clip per open level, where Empty means the level does not clip.
    /// </summary>
    private readonly global::System.Collections.ArrayList clipRects = new global::System.Collections.ArrayList();
    /// <summary>
    /// Holds one inflation per open line, but only the top one is applied.
    /// </summary>
    private readonly global::System.Collections.Stack lineInflations = new global::System.Collections.Stack();
    /// <summary>
    /// Holds one matrix per open level, read by ApplyLevel at the same index as clipRects.
    /// </summary>
    private readonly global::System.Collections.ArrayList transforms = new global::System.Collections.ArrayList();
    private global::System.Drawing.RectangleF bounds = global::System.Drawing.RectangleF.Empty;
    private CurveBoundsCalculator curveCalculator;
    /// <summary>
    /// Counts the open levels; it matches the counts of clipRects and transforms while Enter and
    /// Exit stay paired.
    /// </summary>
    private int depth;
    /// <summary>
    /// Tells a first rectangle apart from having none yet, because an Empty first rectangle is
    /// stored too.
    /// </summary>
    private bool hasBounds;

    /// <summary>
    /// Created on first use and reused for every Bezier segment.
    /// </summary>
    private CurveBoundsCalculator CurveCalculator
    {
        get
        {
            if (curveCalculator == null)
            {
                curveCalculator = new CurveBoundsCalculator();
            }
            return curveCalculator;
        }
    }

    /// <summary>
    /// Page size items add no rectangle.
    /// </summary>
    public override void Visit(PageSizeItem item)
    {
    }

    public override void Leave(PageSizeItem item)
    {
    }

    public override void Visit(LayoutElement2 element)
    {
        Enter(element);
    }

    public override void Leave(LayoutElement2 element)
    {
        Exit();
    }

    private void PopTransform()
    {
        // At depth 0 there is no level to remove, so unmatched calls do nothing.
        if (depth > 0)
        {
            transforms.RemoveAt(depth - 1);
        }
    }

    private void PopClip()
    {
        if (depth > 0)
        {
            clipRects.RemoveAt(depth - 1);
        }
    }

    /// <summary>
    /// The text node opens its own level, so its own clip and matrix apply to its rectangle before
    /// the level closes.
    /// </summary>
    public override void Visit(PageTextNode element)
    {
        Enter(element);
        AddRectangle(element.jbd());
        Exit();
    }

    public override void Visit(LineShape line)
    {
        Enter(line);
        // Half of izq().yzh() is pushed, so for a value of 4 a 10 by 10 rectangle at (0,0) grows
        // to (-2,-2,14,14).
        if (line.izq() != null)
        {
            lineInflations.Push(line.izq().yzh() / 2f);
            return;
        }
        // Zero is pushed so that Leave always has an entry to pop.
        lineInflations.Push(0f);
    }

    public override void Leave(LineShape line)
    {
        lineInflations.Pop();
        Exit();
    }

    public override void Visit(PdfPath2 path)
    {
    }

    public override void Leave(PdfPath2 path)
    {
    }

    public override void Visit(PointPath path)
    {
        AddRectangle(GeometryHelper2.BoundingRectangle(
            (global::System.Drawing.PointF[])path.Points.ToArray(typeof(global::System.Drawing.PointF))));
    }

    public override void Visit(BezierSegment segment)
    {
        AddRectangle(CurveCalculator.GetBounds(segment));
    }

    public override void Visit(PaperImage image)
    {
        AddRectangle(image.Bounds);
    }

    public override void Visit(ClippedShape shape)
    {
        Visit(shape.ysc());
    }

    public override void Visit(ContentControlPart part)
    {
        Visit(part.aoom());
    }

    public override void Visit(MultiLineText text)
    {
        AddRectangle(text.ltw());
    }

    public override void Visit(ArcSegment2 arc)
    {
        AddRectangle(arc.ltw());
    }

    public override void Visit(TextBlockElement block)
    {
        AddRectangle(block.ltw());
    }

    public override bool Visit(ValueHolder2 holder)
    {
        return true;
    }

    /// <summary>
    /// Only bounds and hasBounds are reset; the level lists rely on earlier walks having closed
    /// every level. An empty tree gives Empty.
    /// </summary>
    public global::System.Drawing.RectangleF MeasureBounds(TreeNode node)
    {
        bounds = global::System.Drawing.RectangleF.Empty;
        hasBounds = false;
        if (node == null)
        {
            return global::System.Drawing.RectangleF.Empty;
        }
        node.Accept(this);
        return bounds;
    }

    private void Enter(IPageSource source)
    {
        // Exit removes in the same order, clip first and then transform.
        PushClip(source);
        PushTransform(source);
        depth++;
    }

    private void PushTransform(IPageSource source)
    {
        TransformMatrix matrix = source.Page();
        // A missing matrix is replaced so that ApplyLevel can call alhe at every level.
        if (TransformMatrix.AreEqual(matrix, null))
        {
            matrix = new TransformMatrix();
        }
        transforms.Add(matrix);
    }

    private void PushClip(IPageSource source)
    {
        global::System.Drawing.RectangleF rectangleF;
        if (source.Line() != null)
        {
            // A separate measurer works out the clip, so its own walk cannot disturb this
            // instance's lists.
            rectangleF = new BoundsMeasurer().MeasureBounds(source.Line());
        }
        else
        {
            rectangleF = global::System.Drawing.RectangleF.Empty;
        }
        clipRects.Add(rectangleF);
    }

    private void Exit()
    {
        PopClip();
        PopTransform();
        depth--;
    }

    private void AddRectangle(global::System.Drawing.RectangleF rect)
    {
        if (lineInflations.Count > 0)
        {
            float inflation = (float)lineInflations.Peek();
            rect = global::System.Drawing.RectangleF.Inflate(rect, inflation, inflation);
        }
        Include(rect);
    }

    private void Include(global::System.Drawing.RectangleF rect)
    {
        // Runs from the innermost level outward, so each level's clip is applied in that level's
        // own coordinates before its matrix moves the rectangle.
        for (int index = depth - 1; index >= 0; index--)
        {
            rect = ApplyLevel(rect, index);
            // An item clipped away entirely stays empty; outer matrices do not move it.
            if (rect == global::System.Drawing.RectangleF.Empty && (global::System.Drawing.RectangleF)clipRects[index] != global::System.Drawing.RectangleF.Empty)
            {
                break;
            }
        }
        if (!hasBounds)
        {
            bounds = rect;
            hasBounds = true;
            return;
        }
        // Union with Empty would stretch the bounds to the origin, so an Empty result is replaced
        // instead.
        if (bounds == global::System.Drawing.RectangleF.Empty)
        {
            bounds = rect;
            return;
        }
        // Empty rectangles, for example ones clipped away, are skipped for the same reason.
        if (rect != global::System.Drawing.RectangleF.Empty)
        {
            bounds = global::System.Drawing.RectangleF.Union(bounds, rect);
        }
    }

    private global::System.Drawing.RectangleF ApplyLevel(global::System.Drawing.RectangleF rect, int index)
    {
        global::System.Drawing.RectangleF clip = (global::System.Drawing.RectangleF)clipRects[index];
        // A rectangle (0,0,10,10) with clip (5,5,10,10) becomes (5,5,5,5), and a rectangle that
        // does not overlap the clip becomes Empty.
        if (clip != global::System.Drawing.RectangleF.Empty)
        {
            rect = global::System.Drawing.RectangleF.Intersect(rect, clip);
            if (rect == global::System.Drawing.RectangleF.Empty)
            {
                // Returns before the matrix, so a rectangle clipped away stays Empty and Include
                // stops.
                return rect;
            }
        }
        TransformMatrix matrix = (TransformMatrix)transforms[index];
        rect = matrix.alhe(rect);
        return rect;
    }

    private void Visit(global::System.Drawing.PointF point)
    {
        // A point becomes a zero-size rectangle, so it still extends the bounds.
        AddRectangle(new global::System.Drawing.RectangleF(point, global::System.Drawing.SizeF.Empty));
    }
}
