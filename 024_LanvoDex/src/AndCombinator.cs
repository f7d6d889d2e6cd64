/// <summary>
/// Matches an action event only when both helpers match, evaluating both even if the first fails;
/// its label joins their strings directly.
/// </summary>
internal class AndCombinator : SelectorBase
{
    public AndCombinator(ArgumentHelper first, ArgumentHelper second)
        : base(first, second)
    {
    }

    internal override bool Matches(ActionEvent actionEvent)
    {
        return First.IsMatch(actionEvent) & Second.IsMatch(actionEvent);
    }

    internal override string Label
    {
        get
        {
            return string.Concat(First.ToString(), Second.ToString());
        }
    }
}
