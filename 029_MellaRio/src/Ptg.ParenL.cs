/*
 * A parenthesis node in a formula expression tree that adds no value of its own. Evaluation,
 * simplification and range conversion all forward to the right child, and text output wraps
 * whatever children exist in a pair of parentheses.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ParenthesisToken : OperatorNode
{
    public override byte Priority
    {
        get { return 21; }
    }

    public bool IsParenthesized()
    {
        return true;
    }

    public override void AppendSymbol(StringBuilder sb, ParseContext context)
    {
        int iParamNameId = 18;
        sb.Append(RecordTableEnumerator.GetString("", iParamNameId));
    }

    public override int Precedence
    {
        get { return 0; }
    }

    /// <summary>
    /// With no right child the result is Empty rather than an error.
    /// </summary>
    public override ValueKind Evaluate(ParseContext context)
    {
        Expression operand = this.RightChild();
        if (operand == null)
        {
            return ValueKind.Empty;
        }
        return operand.Evaluate(context);
    }

    protected override Expression Compute(ParseContext context)
    {
        Expression operand = this.RightChild();
        if (operand == null)
        {
            return null;
        }
        return operand.Simplify(context);
    }

    /// <summary>
    /// With no right child this returns a constant wrapping a null expression instead of null, so
    /// callers still get a range object.
    /// </summary>
    public override ArrayRange ToRange(ParseContext context, ValueKind kind)
    {
        Expression operand = this.RightChild();
        if (operand == null)
        {
            return new ConstantExpression((Expression)null);
        }
        return operand.ToRange(context, kind);
    }

    /// <summary>
    /// Both children are written, left first, between the brackets; a missing child is skipped, so
    /// a node with no children gives "()".
    /// </summary>
    public override void AppendTo(StringBuilder sb, ParseContext context)
    {
        sb.Append('(');
        Expression operand = this.LeftChild();
        if (operand != null)
        {
            operand.AppendTo(sb, context);
        }
        operand = this.RightChild();
        if (operand != null)
        {
            operand.AppendTo(sb, context);
        }
        sb.Append(')');
    }

    public ParenthesisToken()
    {
    }
}
