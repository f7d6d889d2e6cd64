/// <summary>
/// Matches a box only when both conditions evaluate true, skipping the right one once the left
/// fails.
/// </summary>
internal class AndCondition : CompositeCondition, ICondition {
    public AndCondition(ICondition left, ICondition right) { Left = left; Right = right; }
    public override bool Matches(ILayoutBox box) { return Left.Evaluate(box) && Right.Evaluate(box); }
    public override string ToString() { return string.Concat(Left, " ", Right); }
}
