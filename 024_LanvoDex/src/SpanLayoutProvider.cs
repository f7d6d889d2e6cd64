/*
 * Builds shape layouts by constructing a SpanLayout from ljc() and lja, then asking it for a shape
 * node of the given size and request data.
 */
using System.Drawing;

internal class SpanLayoutProvider : LayoutProviderBase
{
  public SpanLayoutProvider(LayoutContext context, LayoutOptions options)
    : base(context, options)
  {
  }

  protected override ShapeNode CreateLayout(SizeF size, LayoutRequest request)
  {
    SpanLayoutHandle layout = (SpanLayoutHandle) new SpanLayout(this.ljc(), this.lja);
    return layout.lhh(size, request.aogr());
  }
}
