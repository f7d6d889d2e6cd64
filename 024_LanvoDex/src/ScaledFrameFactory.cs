/*
 * Makes frames by handing kxo() and kxm to a new ScaledRenderer and returning its kvu result for
 * the size and options.akkn().
 */
using System.Drawing;

internal class ScaledFrameFactory : FrameFactoryBase
{
    public ScaledFrameFactory(PageContext context, RenderOptions options)
        : base(context, options)
    {
    }

    protected override FrameResult CreateScaledFrame(SizeF size, FrameOptions options)
    {
        FrameRenderer renderer = new ScaledRenderer(this.kxo(), this.kxm);
        return renderer.kvu(size, options.akkn());
    }
}
