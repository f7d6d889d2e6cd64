// Class held by no folder: the base of the formula tree nodes (ExprNode and its subclasses), written from
// ExprNode and its subclasses, which call these members on a parent, an operand or the node a reduction returns.
// ExprNode supplies the bodies.
internal abstract class Expression
{
    public abstract Expression Root { get; }
    public abstract SlotKind Kind { get; }
    public abstract object Value { get; }
    public abstract Expression Reduce(ParseContext context);
    public abstract DoubleConstant ToNumber(ParseContext context, Binding binding);
    public abstract StringValue Lookup(ParseContext context);
    public abstract BoolValue ToBoolean(ParseContext context);
    public abstract Expression Simplify(ParseContext context);
    public abstract Expression GetElement(int row, int column, ParseContext context);
    public abstract ArrayRange ToRange(ParseContext context, ValueKind kind);
    public abstract bool IsSame(Expression other);
    public abstract bool AttachCell(Cell3 cell);
    // Named by OperatorNode, ParenthesisToken, FormulaDecoder2.5 and FormulaEvaluator5.2 on an operand (MR197).
    public abstract ValueKind Evaluate(ParseContext context);
    public abstract void AppendTo(System.Text.StringBuilder builder, ParseContext context);
    public abstract Expression Merge(Expression other);
}
