/// <summary>
/// Matches when the block is at least as wide as the container's bounds, so equal widths match.
/// </summary>
internal class WidthFitRule : WidthMatchRule
{
  public WidthFitRule(BlockNode first, BlockNode second)
    : base(first, second)
  {
  }

  public override bool MatchesWidth(Container container)
  {
    return this.Block().GetWidth() >= container.Bounds().Width;
  }
}
