///<summary>
///a matcher that matches only when both inner matchers match.
///</summary>
internal partial class AndMatcher : MatcherBase, IMatcher
{
    public AndMatcher(IMatcher left, IMatcher right)
    {
        leftMatcher = left;
        rightMatcher = right;
    }

    public override bool IsMatch(IMatchTarget target)
    {
        if (leftMatcher.Matches(target))
        {
            return rightMatcher.Matches(target);
        }
        return false;
    }

    public override string ToString()
    {
        return string.Concat(leftMatcher, " ", rightMatcher);
    }
}
