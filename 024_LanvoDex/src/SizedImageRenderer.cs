/*
 * Renders at a given size by handing the work to a SizedRenderer built from kwi() and kwg, passing
 * the size and options.akjq().
 */
using System.Drawing;

#pragma warning disable 1591
internal class SizedImageRenderer : RendererBase
{
    public SizedImageRenderer(RenderContext context, RenderSettings settings) : base(context, settings)
    {
    }

    protected override LabelItem Render(SizeF size, RenderOptions options)
    {
        IRenderer renderer = new SizedRenderer(this.kwi(), this.kwg);
        // The label item comes straight from the SizedRenderer, and this class adds no step of its
        // own.
        return renderer.kuo(size, options.akjq());
    }
}
#pragma warning restore 1591
