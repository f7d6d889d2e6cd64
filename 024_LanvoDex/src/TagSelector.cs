internal partial class TagSelector : AttributeSelectorBase, IElementSelector
{
    public TagSelector(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
        // The value is parsed once, at construction, and reused on every match.
        expected = new CssExpressionParser().Parse(value);
    }

    public override bool MatchesTarget(EvaluationContext context)
    {
        // Matches when the element's tag name equals the parsed expression's tag name.
        return context.Element().TagName() == expected.TagName();
    }
}
