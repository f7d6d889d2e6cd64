/// <summary>
/// Binary expression whose DifferenceAt evaluates both operands on the same item list and subtracts
/// right from left.
/// </summary>
internal class RangeDifference : BinaryExpression {
    public RangeDifference(Expression left, Expression right) : base(left, right) {
    }

    protected internal override double DifferenceAt(ItemList3 items) {
        return this.Left.Evaluate(items) - this.Right.Evaluate(items);
    }

    public override string ToString() {
        return string.Concat(this.Left, "", this.Right);
    }
}
