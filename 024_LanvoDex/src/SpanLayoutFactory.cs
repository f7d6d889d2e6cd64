/*
 * Builds each layout by creating a new LayoutEngine from kzu() and kzs, then handing it the size
 * and the request's ancr() value.
 */
using System.Drawing;
internal class SpanLayoutFactory : SpanLayoutBase
{
    public SpanLayoutFactory(LayoutContext _context, LayoutSettings _settings)
        : base(_context, _settings)
    {
    }

    protected override ChartShapeGroup CreateLayout(SizeF A_0, LayoutRequest A_1)
    {
        ILayoutEngine layoutEngine = new LayoutEngine(this.kzu(), this.kzs);
        return layoutEngine.kya(A_0, A_1.ancr());
    }
}
