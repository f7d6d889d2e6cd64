partial class CompositeMatcher : SelectorMatcherBase, IElementMatcher
{
    public CompositeMatcher(IElementMatcher left, IElementMatcher right)
    {
        firstMatcher = left;
        secondMatcher = right;
    }

    public override bool Test(LayoutBox element)
    {
        // Both matchers must accept the element; because && short-circuits, the second is
        // consulted only when the first matches.
        return firstMatcher.Matches(element) && secondMatcher.Matches(element);
    }

    public override string ToString()
    {
        // Joins the two matchers' text with a space and a tab between them.
        return firstMatcher + " " + '\t' + secondMatcher;
    }
}
