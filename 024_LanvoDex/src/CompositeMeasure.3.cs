/// <summary>
/// Measures two layout nodes as one unit by adding their measures, with both nodes measured in the
/// same context.
/// </summary>
internal class CompositeMeasure : MeasureBase
{
  public CompositeMeasure(LayoutNode first, LayoutNode second)
    : base(first, second)
  {
  }

  protected internal override double Measure(MeasureContext context)
  {
    // For example, measures of 3 and 4 give 7.
    return this.First().Measure(context) + this.Second().Measure(context);
  }

  public override string ToString()
  {
    return this.First() + LanvoDex.Actions.PdfNamedAction.b("", 6) + (object) this.Second();
  }
}
