/*
 * Renderer whose layout step builds a LayoutEngineImpl from lek() and lei and returns its lcp
 * result for the size and options.anzt().
 */
using System.Drawing;

internal class LayoutFactory : ImageRenderer
{
    public LayoutFactory(RenderContext2 context, RenderOptions options)
        : base(context, options)
    {
    }

    protected override ChartElement CreateLayout(SizeF size, LayoutOptions options)
    {
        LayoutEngine renderer = new LayoutEngineImpl(lek(), lei);
        return renderer.lcp(size, options.anzt());
    }
}
