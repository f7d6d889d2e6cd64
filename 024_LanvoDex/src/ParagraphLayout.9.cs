/*
 * Lays out content for a given size by handing the context and settings to a new
 * PageLayoutProcessor and returning its layout of the area from the options.
 */
using System.Drawing;

internal class ParagraphLayout : LayoutEngineBase
{
  public ParagraphLayout(LayoutContext context, LayoutSettings settings)
    : base(context, settings)
  {
  }

  protected override ChildNode CreateLayout(
    SizeF size,
    LayoutOptions options)
  {
    LayoutProcessor layoutProcessor = (LayoutProcessor) new PageLayoutProcessor(this.GetContext(), this.settings);
    return layoutProcessor.Layout(size, options.GetArea());
  }
}
