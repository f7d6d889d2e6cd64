/// <summary>
/// Builds a copy of a container element with its children in reverse order and the contents of each
/// child reversed. WrapChildren makes a copy with false as its argument, then walks the children
/// from last to first. For each child it creates a fresh BrushTransform, lets the child visit this
/// visitor so the Visit methods fill that transform, and appends the transform to the copy. The
/// Visit methods depend on currentTransform, so they only work while WrapChildren is running its
/// loop.
/// </summary>
internal class ReversingVisitor : ShapeVisitor
{
    /// <summary>
    /// Holds the transform for the child being visited; each Visit method inserts at index 0, so
    /// items come out in the reverse of their visiting order.
    /// </summary>
    private BrushTransform currentTransform;

    internal static DrawingElement WrapElement(DrawingElement element)
    {
        ReversingVisitor visitor = new ReversingVisitor();
        return visitor.WrapChildren(element);
    }

    internal DrawingElement WrapChildren(DrawingElement element)
    {
        DrawingElement copy = element.__n454f63ac30c8322997ef025e(false);
        ElementContainer container = (ElementContainer)element;
        // With no children the copy is returned as made, with nothing added.
        if (container.__n85daaf6f7055cd5736287fae() == 0)
        {
            return copy;
        }
        // Walking down from the last index appends the children in reverse; children A, B, C
        // produce transforms for C, B, A.
        for (int index = container.__n85daaf6f7055cd5736287fae() - 1; index >= 0; index--)
        {
            BrushTransform child = (BrushTransform)(object)container.__n5ef6fdf32513aa7cd11f72be(index);
            currentTransform = new BrushTransform();
            currentTransform.__n454f63ac30c8322997ef025e(child.__n1253e9373e781b7500266caa());
            ((IVisitable)child).__n454f63ac30c8322997ef025e((ShapeVisitor)this);
            ((ElementContainer)copy).__n454f63ac30c8322997ef025e((IVisitable)currentTransform);
        }
        return copy;
    }

    public override void VisitPointPath(CurvePath path)
    {
        // The list is cloned before Reverse so the source path's own point order stays untouched.
        System.Collections.ArrayList points = (System.Collections.ArrayList)path.__n5ef6fdf32513aa7cd11f72be().Clone();
        points.Reverse();
        CurvePath reversed = new CurvePath((System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF)));
        ((ElementContainer)currentTransform).__n454f63ac30c8322997ef025e(0, (IVisitable)reversed);
    }

    public override void VisitStyledElement(CurveSet curves)
    {
        ElementStyle style = curves.__n5ef6fdf32513aa7cd11f72be();
        // Builds a new CurveSet from values of the source set's style, and inserts it at the front
        // like reversed paths.
        CurveSet copy = new CurveSet(style.__n2c624232cdd221771294dfbb(), curves.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145(), curves.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45(), curves.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54());
        ((ElementContainer)currentTransform).__n454f63ac30c8322997ef025e(0, (IVisitable)copy);
    }
}
