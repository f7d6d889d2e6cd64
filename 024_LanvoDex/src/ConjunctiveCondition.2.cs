/// <summary>
/// Matches only when both child conditions match. The non-short-circuit &amp; evaluates both sides
/// every time, and the description joins both sides' text with no separator.
/// </summary>
internal class ConjunctiveCondition : ConditionBase {
    public ConjunctiveCondition(ConditionNode left, ConditionNode right) : base(left, right) { }

    internal override bool Matches(ValueInput input) { return Left().Matches(input) & Right().Matches(input); }

    internal override string Description() { return Left().ToString() + Right().ToString(); }
}
