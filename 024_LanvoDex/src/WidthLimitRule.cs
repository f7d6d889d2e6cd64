/// <summary>
/// Matches a frame when the limit's width is at most the frame's bounds width.
/// </summary>
internal class WidthLimitRule : LayoutFilterBase
{
  public WidthLimitRule(Measure first, Measure second)
    : base(first, second)
  {
  }

  public override bool Matches(Frame frame)
  {
    return this.GetLimit().GetWidth() <= frame.GetBounds().Width;
  }
}
