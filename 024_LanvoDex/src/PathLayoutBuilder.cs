/*
 * Builds a layout result by handing kte() and ktc to a new LayoutEngineImpl and passing it the
 * size and parameters.akak().
 */
using System.Drawing;

internal class PathLayoutBuilder : LayoutBase3
{
    public PathLayoutBuilder(LayoutContext context, LayoutOptions options)
      : base(context, options)
    {
    }

    protected override ChartShape CreateLayoutResult(SizeF size, LayoutParameters parameters)
    {
      LayoutEngine layoutEngine = (LayoutEngine) new LayoutEngineImpl(this.kte(), this.ktc);
      return layoutEngine.krk(size, parameters.akak());
    }
}
