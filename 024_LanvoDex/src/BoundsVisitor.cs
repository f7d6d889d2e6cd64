/*
 * Computes the bounding rectangle of an element tree by walking it as a visitor. Annotation levels
 * opened by Enter push one clip rectangle and one transform each, and Exit pops them, so the clips
 * and transforms lists stay the same length as depth. Leaf visits turn geometry into a rectangle,
 * widen it by the current text stroke inset, then map it outward through every open level's clip
 * and matrix before merging it into the running bounds. MeasureBounds resets the result and starts
 * the walk.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
internal class BoundsVisitor : ElementVisitor
{
    /// <summary>
    /// Created on first use by GetMeasurer and reused for every Bezier segment.
    /// </summary>
    private BoundsMeasurer measurer;
    /// <summary>
    /// Number of open annotation levels; level i's clip and matrix sit at index i of clips and
    /// transforms.
    /// </summary>
    private int depth;
    private bool hasBounds;
    /// <summary>
    /// RectangleF.Empty here means the level has no clip.
    /// </summary>
    private readonly ArrayList clips = new ArrayList();
    /// <summary>
    /// Text elements push half their stroke width, or 0 when there is no stroke, and pop it in
    /// Leave.
    /// </summary>
    private readonly Stack strokeInsets = new Stack();
    private readonly ArrayList transforms = new ArrayList();
    private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

    private BoundsMeasurer GetMeasurer()
    {
        if (this.measurer == null)
        {
            this.measurer = new BoundsMeasurer();
        }
        return this.measurer;
    }

    public override void Visit(PageSnapshot A_0)
    {
    }

    public override void Leave(PageSnapshot A_0)
    {
    }

    public override void Visit(PageObject A_0)
    {
        this.Enter((BaseAnnotation) A_0);
    }

    public override void Leave(PageObject A_0)
    {
        this.Exit();
    }

    private void RemoveTransform()
    {
        // The guard only matters if Exit runs with nothing open.
        if (this.depth > 0)
        {
            this.transforms.RemoveAt(this.depth - 1);
        }
    }

    private void RemoveClip()
    {
        if (this.depth > 0)
        {
            this.clips.RemoveAt(this.depth - 1);
        }
    }

    public override void Visit(FormFieldInfo A_0)
    {
        this.Enter((BaseAnnotation) A_0);
        this.AddInflated((A_0).ijk());
        this.Exit();
    }

    public override void Visit(TextElement A_0)
    {
        this.Enter((BaseAnnotation) A_0);
        if ((A_0).ihx() != null)
        {
            // A stroke width of 4 pushes 2, so a glyph box (10,10,20,20) is widened to
            // (8,8,24,24).
            this.strokeInsets.Push(((A_0).ihx()).yhk() / 2f);
        }
        else
        {
            this.strokeInsets.Push(0f);
        }
    }

    public override void Leave(TextElement A_0)
    {
        this.strokeInsets.Pop();
        this.Exit();
    }

    public override void Visit(FigurePath A_0)
    {
    }

    public override void Leave(FigurePath A_0)
    {
    }

    public override void Visit(PathElement A_0)
    {
        this.AddInflated(PolygonBounds.skg((PointF[]) ((A_0).acti().ToArray(typeof(PointF)))));
    }

    public override void Visit(BezierSegment A_0)
    {
        RectangleF rectangleF_0 = this.GetMeasurer().ashq(A_0);
        this.AddInflated(rectangleF_0);
    }

    public override void Visit(PaperImage A_0)
    {
        this.AddInflated((A_0).Bounds);
    }

    public override void Visit(MarkerElement A_0)
    {
        this.AddPoint((A_0).yag());
    }

    public override void Visit(Reference A_0)
    {
        this.AddPoint((A_0).anwt());
    }

    public override void Visit(Glyph2 A_0)
    {
        this.AddInflated((A_0).lcp());
    }

    public override void Visit(Label A_0)
    {
        this.AddInflated((A_0).lcp());
    }

    public override void Visit(TextLayoutElement A_0)
    {
        this.AddInflated((A_0).lcp());
    }

    public override bool Accepts(VisitableNode A_0)
    {
        return true;
    }

    /// <summary>
    /// Clears only the result fields, so the walk must leave depth and the stacks balanced for the
    /// next call.
    /// </summary>
    public System.Drawing.RectangleF MeasureBounds(IElement A_0)
    {
        this.bounds = System.Drawing.RectangleF.Empty;
        this.hasBounds = false;
        if (A_0 == null)
        {
            return System.Drawing.RectangleF.Empty;
        }
        A_0.__n454f63ac30c8322997ef025e(this);
        return this.bounds;
    }

    private void Enter(BaseAnnotation A_0)
    {
        // Both lists must be appended before depth rises, so that the new entries land at index
        // depth - 1 when AddBounds reads them.
        this.AddClip(A_0);
        this.AddTransform(A_0);
        this.depth++;
    }

    private void AddTransform(BaseAnnotation A_0)
    {
        TransformMatrix matrix = A_0.GetTarget();
        // A missing matrix is replaced by a new TransformMatrix, so every level still has an
        // entry.
        if (TransformMatrix.akpq(matrix, null))
        {
            matrix = new TransformMatrix();
        }
        this.transforms.Add(matrix);
    }

    private void AddClip(BaseAnnotation A_0)
    {
        if (A_0.__n4e07408562bedb8b60ce05c1() != null)
        {
            // A separate visitor measures the clip element, so this walk's depth, lists and result
            // are untouched.
            System.Drawing.RectangleF rectangleF_0 = new BoundsVisitor().MeasureBounds((IElement) (A_0).__n4e07408562bedb8b60ce05c1());
            this.clips.Add(rectangleF_0);
        }
        else
        {
            this.clips.Add(RectangleF.Empty);
        }
    }

    private void Exit()
    {
        // Entries are removed at depth - 1 before depth drops, which matches where Enter stored
        // them.
        this.RemoveClip();
        this.RemoveTransform();
        this.depth--;
    }

    private void AddInflated(System.Drawing.RectangleF A_0)
    {
        if (this.strokeInsets.Count > 0)
        {
            // Only the innermost text element's inset applies; insets from outer text elements are
            // not added together.
            float float_0 = (float) this.strokeInsets.Peek();
            A_0 = System.Drawing.RectangleF.Inflate(A_0, float_0, float_0);
        }
        this.AddBounds(A_0);
    }

    private void AddBounds(System.Drawing.RectangleF A_0)
    {
        // Levels are walked from the innermost to the outermost, so each matrix maps the rectangle
        // into its parent's space.
        for (int int_0 = this.depth - 1; int_0 >= 0; int_0--)
        {
            A_0 = this.ApplyLevel(A_0, int_0);
            // An item clipped away entirely stays empty; outer matrices do not move it.
            if (A_0 == System.Drawing.RectangleF.Empty && (System.Drawing.RectangleF) (this.clips)[int_0] != System.Drawing.RectangleF.Empty)
            {
                break;
            }
        }
        // The first rectangle becomes the result even if it is empty.
        if (!this.hasBounds)
        {
            this.bounds = A_0;
            this.hasBounds = true;
            return;
        }
        // An empty result is replaced, not unioned, so an empty first item does not pull the union
        // toward the origin.
        if (this.bounds == System.Drawing.RectangleF.Empty)
        {
            this.bounds = A_0;
            return;
        }
        if (A_0 != System.Drawing.RectangleF.Empty)
        {
            this.bounds = System.Drawing.RectangleF.Union(this.bounds, A_0);
        }
    }

    private System.Drawing.RectangleF ApplyLevel(System.Drawing.RectangleF A_0, int A_1)
    {
        System.Drawing.RectangleF rectangleF_0 = (System.Drawing.RectangleF) (this.clips)[A_1];
        // A clip (0,0,15,15) cuts (8,8,24,24) down to (8,8,7,7) before the matrix is applied.
        if (rectangleF_0 != System.Drawing.RectangleF.Empty)
        {
            A_0 = System.Drawing.RectangleF.Intersect(A_0, rectangleF_0);
            if (A_0 == System.Drawing.RectangleF.Empty)
            {
                return A_0;
            }
        }
        TransformMatrix matrix = (TransformMatrix) (this.transforms)[A_1];
        A_0 = matrix.akpo(A_0);
        return A_0;
    }

    private void AddPoint(System.Drawing.PointF A_0)
    {
        // A point becomes a zero-size rectangle, so it gains area only from the stroke inset.
        this.AddInflated(new System.Drawing.RectangleF(A_0, System.Drawing.SizeF.Empty));
    }
}
