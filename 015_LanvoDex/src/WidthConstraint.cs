/// <summary>
/// Matches a CSS value whose size width does not exceed the limit, read as a double.
/// </summary>
internal class WidthConstraint : DelayedWidthMatcher
{
  public WidthConstraint(TokenReader first, TokenReader second) : base(first, second)
  {
  }

  public override bool MatchesWidth(CssValue value)
  {
    return Limit().ToDouble() >= value.Size().Width;
  }
}
