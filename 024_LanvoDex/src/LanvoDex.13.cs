/// <summary>
/// Three two-child nodes: a difference evaluator subtracts the right operand's value from the
/// left's, a conjunction filter matches when both criteria match, and a width constraint compares a
/// target's width with a region's width.
/// </summary>
internal class DifferenceEvaluator : ArithmeticNode {
    public DifferenceEvaluator(Operand left, Operand right) : base(left, right) {
    }
    protected internal override double Evaluate(EvaluationContext context) {
        return Left().Evaluate(context) - Right().Evaluate(context);
    }
    public override string ToString() {
        int a = 19;
        return string.Concat((object)Left(), (object)LanvoDex.Actions.PdfNamedAction.b("", a), (object)Right());
    }
}
internal class ConjunctionFilter : PredicateBase {
    public ConjunctionFilter(Criterion first, Criterion second) : base(first, second) {
    }
    internal override bool Matches(Element element) {
        // Uses non-short-circuit &, so the second criterion is always evaluated even when the
        // first fails.
        return First().Matches(element) & Second().Matches(element);
    }
    internal override string Description() {
        // Joins both criteria's ToString text directly, with nothing between them.
        return string.Concat(First().ToString(), Second().ToString());
    }
}
internal class WidthFitsConstraint : Constraint {
    public WidthFitsConstraint(Container first, Container second) : base(first, second) {
    }
    public override bool FitsWithin(LayoutRegion region) {
        // Equal widths count as fitting; a target 100 wide in a region 100 wide returns true.
        return Target().GetWidth() >= region.GetSize().Width;
    }
}
