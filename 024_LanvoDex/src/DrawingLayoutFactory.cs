/*
 * Lays out each requested size by building a fresh LayoutImplementation from the inherited context
 * and options, bounded by the metrics' bounds.
 */
using System.Drawing;

internal class DrawingLayoutFactory : LayoutBase
{
  public DrawingLayoutFactory(LayoutContext2 context, LayoutOptions options)
    : base(context, options)
  {
  }

  protected override DrawingRegion CreateLayout(SizeF size, LayoutMetrics metrics)
  {
    LayoutProvider resource = new LayoutImplementation(this.GetContext(), this.layoutOptions);
    return resource.Layout(size, metrics.GetBounds());
  }
}
