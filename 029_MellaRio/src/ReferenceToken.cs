/*
 * Formula node whose Bind and Compute both return the node itself, so evaluating it yields the
 * token unchanged. Range queries wrap it in a CompositeRegion together with the cell and operand
 * kind.
 */
using System.Text;

internal class ReferenceToken : Node
{
    public override byte TokenCode()
    {
        return 16;
    }

    public override void AppendOperator(StringBuilder builder, FormulaEvaluationCell cell)
    {
        // The separator is taken from the cell, so the text follows that cell's ListSeparator and
        // not a fixed character.
        builder.Append(cell.ListSeparator);
    }

    public override int Precedence()
    {
        return 6;
    }

    public override IRangeFormatter Bind(FormulaEvaluationCell cell)
    {
        return this;
    }

    protected override IRangeFormatter Compute(FormulaEvaluationCell cell)
    {
        return this;
    }

    public override IRowCollection __n5feceb66ffc86f38d952786c(FormulaEvaluationCell cell, OperandKind kind)
    {
        return new CompositeRegion(this, cell, kind);
    }

    public ReferenceToken()
    {
    }
}
