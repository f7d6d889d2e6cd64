/*
 * Draws a straight line from the context's current point to the point it resolves for the held
 * anchor.
 */
using System.Drawing;

internal class AnchorRenderer : ProcessorBase
{
    private Anchor anchor;

    public AnchorRenderer()
    {
    }

    public AnchorRenderer(Anchor anchor)
    {
        this.anchor = anchor;
    }

    internal Anchor Anchor
    {
        get
        {
            return this.anchor;
        }
        set
        {
            this.anchor = value;
        }
    }

    public void DrawAnchor(RenderContext3 context, PathSegment3 path)
    {
        PointF target = context.ResolvePoint(this.anchor);
        path.AddLine(context.GetCurrentPoint(), target);
        // Moving the current point lets the next segment drawn through this context start where
        // this line ended.
        context.SetCurrentPoint(target);
    }
}
