/// <summary>
/// Computes the rectangle that a tree of chart elements covers, by walking the tree as a visitor.
/// CalculateBounds resets the result and hands this instance to the element. Enter visits push a
/// clip rectangle and a transform for one level, and the matching leave visits pop them, so
/// clipBounds, transforms and depth stay in step. Leaf items report rectangles through AddBounds,
/// which widens them by the current inflation. MergeBounds then maps each one outward through every
/// level's clip and transform and unites it with the running result. Each enter call must be paired
/// with its leave call.
/// </summary>
internal class BoundsCalculator : IVisitor2 {
    private TransformState transformState;
    private int depth;
    private bool hasBounds;
    /// <summary>
    /// Created on first use and then reused for every curve segment this instance visits.
    /// </summary>
    private TransformState GetTransformState() {
        if (transformState == null) {
            transformState = new TransformState();
        }
        return transformState;
    }
    public override void __n9400f1b21cb527d7fa3d3eab(ElementContainer A_0) {
    }
    public override void __nf5ca38f748a1d6eaf726b8a4(ElementContainer A_0) {
    }
    public override void __n9400f1b21cb527d7fa3d3eab(GraphicItemNode A_0) {
        PushElement((DrawElement)A_0);
    }
    public override void __nf5ca38f748a1d6eaf726b8a4(GraphicItemNode A_0) {
        PopElement();
    }
    /// <summary>
    /// Must run before depth is decremented, because depth - 1 is still the index of the level
    /// being left.
    /// </summary>
    private void PopTransform() {
        if (depth > 0) {
            transforms.RemoveAt(depth - 1);
        }
    }
    private void PopClip() {
        if (depth > 0) {
            clipBounds.RemoveAt(depth - 1);
        }
    }
    public override void __n9400f1b21cb527d7fa3d3eab(AnnotationItem A_0) {
        PushElement((DrawElement)A_0);
        AddBounds(A_0.ijd());
        PopElement();
    }
    public override void __n9400f1b21cb527d7fa3d3eab(ActionSource A_0) {
        PushElement((DrawElement)A_0);
        if (A_0.ihq() != null) {
            // Half the value is pushed, so nested items grow by that much on every side; a value
            // of 4 turns a 10 by 10 rectangle at 0,0 into one at -2,-2 of size 14 by 14.
            inflations.Push((float)(A_0.ihq().ygu() / 2f));
            return;
        }
        // Zero is still pushed so that the Pop in the matching leave visit always finds an entry.
        inflations.Push(0f);
    }
    public override void __nf5ca38f748a1d6eaf726b8a4(ActionSource A_0) {
        inflations.Pop();
        PopElement();
    }
    public override void __n9400f1b21cb527d7fa3d3eab(PathBuilder A_0) {
    }
    public override void __nf5ca38f748a1d6eaf726b8a4(PathBuilder A_0) {
    }
    public override void __n9400f1b21cb527d7fa3d3eab(LineSegment A_0) {
        AddBounds(spr3635.sjq((System.Drawing.PointF[])(object)A_0.acsp().ToArray(typeof(System.Drawing.PointF))));
    }
    public override void __n9400f1b21cb527d7fa3d3eab(CurveSegment A_0) {
        System.Drawing.RectangleF a = GetTransformState().asgw(A_0);
        AddBounds(a);
    }
    public override void __n9400f1b21cb527d7fa3d3eab(EmbeddedImage A_0) {
        AddBounds(A_0.agmh());
    }
    public override void __n9400f1b21cb527d7fa3d3eab(WrapperRecord A_0) {
        // Forwards the wrapped record to the overload for its type, adding no level of its own.
        __n9400f1b21cb527d7fa3d3eab(A_0.xzq());
    }
    public override void __n9400f1b21cb527d7fa3d3eab(Annotation A_0) {
        AddPoint(A_0.GetLocation());
    }
    public override void __n9400f1b21cb527d7fa3d3eab(TextRecord2 A_0) {
        AddBounds(A_0.lca());
    }
    public override void __n9400f1b21cb527d7fa3d3eab(ClipRecord A_0) {
        AddBounds(A_0.lca());
    }
    public override void __n9400f1b21cb527d7fa3d3eab(ImageRecord2 A_0) {
        AddBounds(A_0.lca());
    }
    /// <summary>
    /// Returns true for every record of this type, without looking at its contents.
    /// </summary>
    public override bool __n9400f1b21cb527d7fa3d3eab(EmptyCheckRecord A_0) {
        return true;
    }
    public System.Drawing.RectangleF CalculateBounds(ChartElement A_0) {
        bounds = System.Drawing.RectangleF.Empty;
        // Resetting both fields lets the same instance measure another element.
        hasBounds = false;
        if (A_0 == null) {
            return System.Drawing.RectangleF.Empty;
        }
        A_0.__n454f63ac30c8322997ef025e((IVisitor2)this);
        return bounds;
    }
    private void PushElement(DrawElement A_0) {
        PushClip(A_0);
        PushTransform(A_0);
        depth++;
    }
    private void PushTransform(DrawElement A_0) {
        TransformMatrix a = A_0.Transform();
        // When akox reports the matrix against null, a new TransformMatrix is stored instead, so
        // every level has a matrix to apply.
        if (TransformMatrix.akox(a, null)) {
            a = new TransformMatrix();
        }
        transforms.Add(a);
    }
    private void PushClip(DrawElement A_0) {
        // A fresh calculator measures the clip so its levels stay out of this instance's lists. An
        // element without a clip gets Empty, which ApplyLevel treats as no clipping.
        System.Drawing.RectangleF a = A_0.__n4e07408562bedb8b60ce05c1() == null ? System.Drawing.RectangleF.Empty : new BoundsCalculator().CalculateBounds((ChartElement)A_0.__n4e07408562bedb8b60ce05c1());
        clipBounds.Add(a);
    }
    private void PopElement() {
        PopClip();
        PopTransform();
        depth--;
    }
    private void AddBounds(System.Drawing.RectangleF A_0) {
        if (inflations.Count > 0) {
            float a = (float)inflations.Peek();
            A_0 = System.Drawing.RectangleF.Inflate(A_0, a, a);
        }
        MergeBounds(A_0);
    }
    private void MergeBounds(System.Drawing.RectangleF A_0) {
        // Walks from the innermost level outward, so a rectangle is clipped and mapped in its own
        // coordinates before its parent's.
        for (int i = depth - 1;i >= 0;i--) {
            A_0 = ApplyLevel(A_0, i);
            // An item clipped away entirely stays empty; outer matrices do not move it.
            if (A_0 == System.Drawing.RectangleF.Empty && (System.Drawing.RectangleF)clipBounds[i] != System.Drawing.RectangleF.Empty) {
                break;
            }
        }
        // The first rectangle is taken as is, even when empty. Later empty results only replace an
        // empty total and never enter a union, because Union with Empty would stretch the total
        // out to the origin.
        if (!hasBounds) {
            bounds = A_0;
            hasBounds = true;
            return;
        }
        if (bounds == System.Drawing.RectangleF.Empty) {
            bounds = A_0;
            return;
        }
        if (A_0 != System.Drawing.RectangleF.Empty) {
            bounds = System.Drawing.RectangleF.Union(bounds, A_0);
        }
    }
    private System.Drawing.RectangleF ApplyLevel(System.Drawing.RectangleF A_0, int A_1) {
        System.Drawing.RectangleF a = (System.Drawing.RectangleF)clipBounds[A_1];
        if (a != System.Drawing.RectangleF.Empty) {
            // Intersect gives Empty when there is no overlap, and the early return then skips the
            // transform.
            A_0 = System.Drawing.RectangleF.Intersect(A_0, a);
            if (A_0 == System.Drawing.RectangleF.Empty) {
                return A_0;
            }
        }
        TransformMatrix b = (TransformMatrix)transforms[A_1];
        A_0 = b.akov(A_0);
        return A_0;
    }
    private void AddPoint(System.Drawing.PointF A_0) {
        // A point becomes a zero-size rectangle so it goes through the same inflation, clip and
        // transform steps.
        AddBounds(new System.Drawing.RectangleF(A_0, System.Drawing.SizeF.Empty));
    }
    private readonly System.Collections.ArrayList clipBounds = new System.Collections.ArrayList();
    private readonly System.Collections.Stack inflations = new System.Collections.Stack();
    private readonly System.Collections.ArrayList transforms = new System.Collections.ArrayList();
    private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
    public BoundsCalculator() {
    }
}
