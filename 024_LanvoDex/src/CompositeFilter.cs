/// <summary>
/// Matches an action only when both helpers match it; the non-short-circuit &amp; always evaluates
/// both. Key concatenates their string forms.
/// </summary>
internal class CompositeFilter : ActionFilter
{
    public CompositeFilter(NamedActionHelper first, NamedActionHelper second)
        : base(first, second)
    {
    }

    internal override bool Matches(ActionInfo action)
    {
        return First.IsMatch(action) & Second.IsMatch(action);
    }

    internal override string Key
    {
        get { return First.ToString() + Second.ToString(); }
    }
}
