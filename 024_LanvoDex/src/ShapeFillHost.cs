/*
 * Renders a shape's fill while the shape element sits on the context's state stack. When Target is
 * set, its geometry is added over the filled shape in coordinates relative to the shape. The stack
 * is popped in a finally block, so it stays balanced even if rendering throws.
 */
using System.Drawing;

/// <summary>
/// Renders a filled shape and adds the geometry of its target.
/// </summary>
internal class ShapeFillHost : ShapeEffectBaseRenderer
{
    public ShapeFillHost()
    {
    }

    public ColorSpace2 Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public override ChartElement Render(RenderContext3 context)
    {
        ChartElement result;
        context.GetStateStack().Push(GetShapeElement());
        try
        {
            ShapeFill fill = CreateFill(context);
            GraphicItemNode node = GetShape().BuildGraphic(fill);
            if (Target != null)
            {
                RectangleF shapeBounds = GetShapeElement().GetBounds();
                // Without target bounds, the geometry spans the shape's full size from its own
                // origin.
                RectangleF targetRect = new RectangleF(0f, 0f, shapeBounds.Width, shapeBounds.Height);
                RectangleF geometryBounds = Target.GetGeometry().GetBounds();
                if (!geometryBounds.IsEmpty)
                {
                    // Shifts target bounds into shape-local space. For a shape at (10,20) and
                    // geometry at (15,30,40,50), the result is (5,10,40,50).
                    targetRect = new RectangleF(geometryBounds.X - shapeBounds.X, geometryBounds.Y - shapeBounds.Y, geometryBounds.Width, geometryBounds.Height);
                }
                node.AddItem(Target.GetGeometry(context, targetRect, fill, true));
            }
            ApplyState(context.GetStateStack(), node);
            result = GetRenderer().Render(node, context.GetDevice());
        }
        finally
        {
            context.GetStateStack().Pop();
        }
        return result;
    }

    protected override bool IsBlankAction()
    {
        // The action counts as blank only when its name equals this literal.
        return GetShape().ActionName == "";
    }

    private ColorSpace2 target;
}
