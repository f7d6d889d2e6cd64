/*
 * Builds each layout by giving lkh() and lkf to a new DefaultLayoutEngine and returning its lin
 * result for the size and format.aohj().
 */
using System.Drawing;

internal class ScaledLayoutAdapter : BitmapRendererBase
{
    public ScaledLayoutAdapter(LayoutContext context, LayoutSettings settings) : base(context, settings)
    {

    }

    protected override ShapeGroup CreateLayout(SizeF size, LayoutFormat format)
    {
        LayoutEngine engine = new DefaultLayoutEngine(lkh(), this.lkf);
        return engine.lin(size, format.aohj());
    }
}
