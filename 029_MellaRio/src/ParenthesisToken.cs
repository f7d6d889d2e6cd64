/*
 * Implements a grouping node in a formula tree. Mode lookup, evaluation and the row-collection
 * query each go to the right child, and each has a fallback for when that child is missing.
 * AppendWrapped writes the left child and then the right child inside a pair of brackets.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class ParenthesisToken : Node
{
    public override byte Root()
    {
        return 21;
    }

    public bool IsWrapped()
    {
        return true;
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaCell cell)
    {
        builder.Append(RecordTableEnumerator.b("", 13));
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return 0;
    }

    public override OperandKind GetMode(FormulaCell cell)
    {
        IRangeFormatter child = this.RightChild();
        // Without a right child, the mode falls back to OperandKind.Value.
        if (child == null)
            return OperandKind.Value;
        return child.__n5feceb66ffc86f38d952786c(cell);
    }

    protected override IRangeFormatter __n5feceb66ffc86f38d952786c(FormulaCell cell)
    {
        IRangeFormatter child = this.RightChild();
        // A missing right child evaluates to null rather than to an error value, so the null
        // reaches whoever asked for the result.
        if (child == null)
            return null;
        return child.Bind(cell);
    }

    public override IRowCollection __n5feceb66ffc86f38d952786c(FormulaCell cell, OperandKind kind)
    {
        IRangeFormatter child = this.RightChild();
        // An absent right child gives an EmptyCursor built with no range.
        if (child == null)
            return new EmptyCursor((IRangeFormatter)null);
        return child.__n5feceb66ffc86f38d952786c(cell, kind);
    }

    public override void AppendWrapped(StringBuilder builder, FormulaCell cell)
    {
        // If the right child appends A1+B1 and there is no left child, the text becomes (A1+B1).
        builder.Append('(');
        IRangeFormatter child = this.LeftChild();
        if (child != null)
            child.AppendTo(builder, cell);
        child = this.RightChild();
        if (child != null)
            child.AppendTo(builder, cell);
        builder.Append(')');
    }

    public ParenthesisToken()
    {
    }
}
