/*
 * Produces a layout by building a PageLayoutEngine from kpy() and kpw and passing it the requested
 * size and options.ajxf().
 */
using System.Drawing;

internal class LayoutFactory : LayoutFactoryBase
{
    public LayoutFactory(DocumentContext context, LayoutSettings settings) : base(context, settings)
    {
    }

    protected override ItemLabel CreateLayout(SizeF size, LayoutOptions options)
    {
        LayoutEngine engine = new PageLayoutEngine(this.kpy(), this.kpw);
        return engine.koe(size, options.ajxf());
    }
}
