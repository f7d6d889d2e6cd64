using System.Collections;
using System.Drawing;

internal partial class BoundsCalculator3 : Dispatcher
{
    private BezierBoundsCalculator bezierCalculator;
    private int depth;
    private readonly ArrayList clipBounds = new ArrayList();
    private readonly Stack strokeInflations = new Stack();
    private readonly ArrayList transforms = new ArrayList();
    private RectangleF bounds = RectangleF.Empty;
    private bool hasBounds;
    private BezierBoundsCalculator GetBezierCalculator()
    {
        if (this.bezierCalculator == null)
        {
            this.bezierCalculator = new BezierBoundsCalculator();
        }
        return this.bezierCalculator;
    }
    public override void Visit(SizedShape element)
    {
    }
    public override void Process(SizedShape element)
    {
    }
    public override void Visit(ChartSeriesElement element)
    {
        this.Enter(element);
    }
    public override void Process(ChartSeriesElement element)
    {
        this.Leave();
    }
    private void PopTransform()
    {
        if (this.depth > 0)
        {
            this.transforms.RemoveAt(this.depth - 1);
        }
    }
    private void PopClip()
    {
        if (this.depth > 0)
        {
            this.clipBounds.RemoveAt(this.depth - 1);
        }
    }
    public override void Visit(TextElement5 element)
    {
        this.Enter(element);
        this.AddInflatedBounds(element.Frame());
        this.Leave();
    }
    public override void Visit(PathGeometry2 element)
    {
        this.Enter(element);
        if (element.Matrix() != null)
        {
            // Half the pen width is added on each side, since a stroke extends half its width past
            // the geometry; a width of 4 adds 2 on every edge.
            this.strokeInflations.Push(element.Matrix().Width / 2f);
        }
        else
        {
            // A zero is pushed even when there is no pen, so that Process can always pop exactly
            // one value.
            this.strokeInflations.Push(0f);
        }
    }
    public override void Process(PathGeometry2 element)
    {
        this.strokeInflations.Pop();
        this.Leave();
    }
    public override void Visit(PathBuilder4 element)
    {
    }
    public override void Process(PathBuilder4 element)
    {
    }
    public override void Visit(PointListElement element)
    {
        this.AddInflatedBounds(RectangleGeometry2.GetBounds((PointF[])element.Points.ToArray(typeof(PointF))));
    }
    public override void Visit(QuadrilateralShape element)
    {
        RectangleF rectangleF = this.GetBezierCalculator().GetBounds(element);
        this.AddInflatedBounds(rectangleF);
    }
    public override void Visit(EmbeddedImage element)
    {
        this.AddInflatedBounds(element.GetBounds());
    }
    public override void Visit(LocatedText element)
    {
        this.AddPoint(element.Location);
    }
    public override void Visit(TextMarker element)
    {
        this.AddPoint(element.GetLocation());
    }
#if LANVODEX_015_UNNAMED_COPIES // Visit(TextElement2): the element-tree text shape on ShapeBase (015 TextElement2.cs) is not built; the built class of that name (015 TextElement2.3, a Word text frame) is another class with no Accept, so nothing dispatches here
    public override void Visit(TextElement2 element)
    {
        this.AddInflatedBounds(element.ShapeBounds());
    }
#endif
    public override void Visit(RectangleShape element)
    {
        this.AddInflatedBounds(element.ShapeBounds());
    }
#if LANVODEX_015_UNNAMED_COPIES // Visit(TextBlock): the element-tree text block on ShapeBase (015 TextBlock.cs) is not built; the built class of that name (062 TextBlock, a caption in a pixel rectangle) is another class with no Accept, so nothing dispatches here
    public override void Visit(TextBlock element)
    {
        this.AddInflatedBounds(element.ShapeBounds());
    }
#endif
    public override bool Visit(ValueHolder element)
    {
        return true;
    }
    public RectangleF Measure(PathElement2 element)
    {
        // The result is reset on each call so the calculator can be reused; a null element gives
        // an empty rectangle.
        this.bounds = RectangleF.Empty;
        this.hasBounds = false;
        if (element == null)
        {
            return RectangleF.Empty;
        }
        element.Accept(this);
        return this.bounds;
    }
    /// <summary>
    /// The clip and transform lists must stay the same length as the depth, because ApplyState
    /// reads both at the same level index.
    /// </summary>
    private void Enter(IProviderFactory element)
    {
        this.PushClip(element);
        this.PushTransform(element);
        this.depth++;
    }
    private void PushTransform(IProviderFactory element)
    {
        TransformMatrix matrix = element.Effect();
        if (matrix == null)
        {
            matrix = new TransformMatrix();
        }
        this.transforms.Add(matrix);
    }
    private void PushClip(IProviderFactory element)
    {
        // The clip path is measured by a separate calculator so that its bounds do not mix with
        // the bounds being collected here.
        BoundsCalculator3 calculator = new BoundsCalculator3();
        RectangleF clip;
        if (element.Clip() == null)
        {
            clip = RectangleF.Empty;
        }
        else
        {
            clip = calculator.Measure(element.Clip());
        }
        this.clipBounds.Add(clip);
    }
    private void Leave()
    {
        this.PopClip();
        this.PopTransform();
        this.depth--;
    }
    private void AddInflatedBounds(RectangleF rect)
    {
        // Only the innermost path's stroke is used; outer strokes do not add to it.
        if (this.strokeInflations.Count > 0)
        {
            float inflation = (float)this.strokeInflations.Peek();
            rect = RectangleF.Inflate(rect, inflation, inflation);
        }
        this.AddBounds(rect);
    }
    private void AddBounds(RectangleF rect)
    {
        // Walks from the innermost level outward, so each level clips and transforms in its own
        // coordinate space before passing the result to the enclosing one.
        for (int i = this.depth - 1; i >= 0; i--)
        {
            rect = this.ApplyState(rect, i);
            // An item clipped away entirely stays empty; outer matrices do not move it.
            if (rect == RectangleF.Empty && (RectangleF)this.clipBounds[i] != RectangleF.Empty)
            {
                break;
            }
        }
        if (!this.hasBounds)
        {
            this.bounds = rect;
            this.hasBounds = true;
        }
        else if (this.bounds == RectangleF.Empty)
        {
            this.bounds = rect;
        }
        else if (rect != RectangleF.Empty)
        {
            this.bounds = RectangleF.Union(this.bounds, rect);
        }
    }
    private RectangleF ApplyState(RectangleF rect, int level)
    {
        RectangleF clip = (RectangleF)this.clipBounds[level];
        // An empty clip means no clipping at this level.
        if (clip != RectangleF.Empty)
        {
            rect = RectangleF.Intersect(rect, clip);
            if (rect == RectangleF.Empty)
            {
                return rect;
            }
        }
        TransformMatrix matrix = (TransformMatrix)this.transforms[level];
        rect = matrix.TransformRectangle(rect);
        return rect;
    }
    private void AddPoint(PointF point)
    {
        // A point becomes a zero-sized rectangle, so it still widens the bounds and picks up
        // stroke inflation.
        this.AddInflatedBounds(new RectangleF(point, SizeF.Empty));
    }
}
