/*
 * Builds the drawing element for a requested size by creating a StateBuilder on the inherited
 * context and cache.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class PatternFillFactory : ImageBuilder
{
    public PatternFillFactory(RenderContext6 context, LayoutCache cache) : base(context, cache)
    {
    }

    protected override DrawingElement CreateBrushForSize(SizeF size, MetafileRenderingOptions options)
    {
        ShapeBrush brush = new StateBuilder(GetContext(), Cache);
        // The options decide whether the element is vector with fallback.
        return brush.CreateElement(size, options.IsVectorWithFallback());
    }
}
