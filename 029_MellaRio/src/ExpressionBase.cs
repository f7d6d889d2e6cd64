// Class held by no folder: the base of the operators of the operand formula tree (AddOperator and the other
// arithmetic operators, ColorFormat3 concatenation, PlainTextFormat list, ParenthesizedExpression,
// SegmentMatcher range operators, the comparison checks), written from them and from CellValueEvaluator,
// Reference3D and CompositeFormula, which read its two operands and its token code. It parallels Node:
// the operator writes its left operand, its symbol and its right operand; a missing side is left out.
using System.Text;

internal abstract partial class ExpressionBase : Operand
{
    private Operand left;

    private Operand right;

    public abstract int GetPrecedence();

    public abstract void AppendOperator(StringBuilder builder, ParseContext context);

    protected abstract Operand Compute(ParseContext context);

    public Operand GetLeft()
    {
        return left;
    }

    public Operand GetRight()
    {
        return right;
    }

    public void SetRight(Operand operand)
    {
        right = operand;
    }

    public override NodeKind5 GetNodeKind()
    {
        return NodeKind5.Binary;
    }

    public override object GetValue()
    {
        return null;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        if (left != null)
        {
            left.AppendTo(builder, context);
        }
        AppendOperator(builder, context);
        if (right != null)
        {
            right.AppendTo(builder, context);
        }
    }

    /// <summary>
    /// The result is an array when either operand is one, and a value otherwise.
    /// </summary>
    public override ValueKind2 GetValueKind(ParseContext context)
    {
        if (left != null && left.GetValueKind(context) == ValueKind2.Array)
        {
            return ValueKind2.Array;
        }
        if (right != null && right.GetValueKind(context) == ValueKind2.Array)
        {
            return ValueKind2.Array;
        }
        return ValueKind2.Value;
    }

    public override Operand Simplify(ParseContext context)
    {
        return Compute(context);
    }

#if MELLARIO_ARRAYAREA_UNUSED // array area over sub-areas (CompositeFormula, out): reached by no built path
    /// <summary>
    /// In an array formula, for an array result, or when an operand is an array, the operator is kept
    /// whole over the operands' areas (an array side stays, the other side is simplified); otherwise it
    /// is simplified to one operand and that gives the area (an empty one when it gives nothing).
    /// </summary>
    public override AreaTag ToArea(ParseContext context, ValueKind2 kind)
    {
        if (context.IsArrayContext() || kind == ValueKind2.Array)
        {
            return new CompositeFormula(this, context, kind);
        }
        if (left != null && left.GetValueKind(context) == ValueKind2.Array)
        {
            if (right == null || right.GetValueKind(context) == ValueKind2.Array)
            {
                return new CompositeFormula(this, context, kind);
            }
            return new CompositeFormula(GetTokenCode(), left, right.Simplify(context), context, kind);
        }
        if (right != null && right.GetValueKind(context) == ValueKind2.Array)
        {
            return new CompositeFormula(GetTokenCode(), left == null ? null : left.Simplify(context), right, context, kind);
        }
        Operand result = Simplify(context);
        if (result == null)
        {
            return new EmptyResult((Operand)null);
        }
        return result.ToArea(context, kind);
    }
#endif

    /// <summary>
    /// Two operators match when their token codes match and their operands match side by side; an
    /// operand present on one side only makes them differ.
    /// </summary>
    public override bool IsSameAs(Operand other)
    {
        if (other == null || other.GetNodeKind() != NodeKind5.Binary)
        {
            return false;
        }
        ExpressionBase expression = (ExpressionBase)other;
        if (expression.GetTokenCode() != GetTokenCode())
        {
            return false;
        }
        if (left == null ? expression.left != null : expression.left == null || !left.IsSameAs(expression.left))
        {
            return false;
        }
        return right == null ? expression.right == null : expression.right != null && right.IsSameAs(expression.right);
    }

    /// <summary>
    /// This operator when it matches the target, else the first match under the left operand, then
    /// under the right one, or null.
    /// </summary>
    public override Operand FindMatch(Operand target)
    {
        if (IsSameAs(target))
        {
            return this;
        }
        Operand found = left == null ? null : left.FindMatch(target);
        if (found != null)
        {
            return found;
        }
        return right == null ? null : right.FindMatch(target);
    }
}
