// Class held by no folder: the base of the formula operands (ArrayBase values, ExpressionBase operators and
// functions, ParsedBase references), written from the operand classes and CellValueEvaluator, which call these
// members on an operand. It parallels Expression: the same node members over the operand types (NodeKind5,
// ValueKind2, AreaTag, EvaluationContext2); GetTokenCode is the token's code in the file. Defaults treat the operand as already a value.
using System.Text;

internal abstract class Operand
{
    public abstract NodeKind5 GetNodeKind();
    public abstract object GetValue();
    public abstract void AppendTo(StringBuilder builder, ParseContext context);
    public abstract byte GetTokenCode();

    public virtual ValueKind2 GetValueKind(ParseContext context)
    {
        return ValueKind2.Value;
    }

    /// <summary>
    /// The operand's value: it simplifies itself and keeps evaluating until a step returns itself or null
    /// (as Expression.Reduce does without a cell). Operands that hold a stack override it.
    /// </summary>
    public virtual Operand Evaluate(ParseContext context)
    {
        Operand result = Simplify(context);
        if (result == this || result == null)
        {
            return result;
        }
        return result.Evaluate(context);
    }

    /// <summary>
    /// A single value is an area of one cell.
    /// </summary>
    public virtual AreaTag ToArea(ParseContext context, ValueKind2 kind)
    {
        return new EmptyResult(this);
    }

    public virtual Operand Simplify(ParseContext context)
    {
        return this;
    }

    public virtual Operand GetElement(int row, int column, ParseContext context)
    {
        return this;
    }

    public virtual EvaluationContext2 GetStack()
    {
        return null;
    }

    public virtual bool SetStack(EvaluationContext2 stack)
    {
        return true;
    }

    // Kind of formula the operand stands in (cell, array formula, defined name, ...), as the array areas pass it
    // on to the operands they make; Reference3D keeps its own.
    private ParseOptions formulaKind;

    public virtual ParseOptions Parent()
    {
        return formulaKind;
    }

    public virtual void SetParent(ParseOptions value)
    {
        formulaKind = value;
    }

    /// <summary>
    /// The operand as a number, text or boolean: what it evaluates to converts itself; null when it evaluates
    /// to nothing or to itself.
    /// </summary>
    public virtual NumberConstant ToNumber(ParseContext context, ArrayFlags flags)
    {
        Operand value = Evaluate(context);
        return value == null || value == this ? null : value.ToNumber(context, flags);
    }

    public virtual TextValue ToText(ParseContext context)
    {
        Operand value = Evaluate(context);
        return value == null || value == this ? null : value.ToText(context);
    }

    public virtual BoolValue ToBoolean(ParseContext context)
    {
        Operand value = Evaluate(context);
        return value == null || value == this ? null : value.ToBoolean(context);
    }

    /// <summary>
    /// Operands match when their kinds match and their values are both null or are equal by Equals.
    /// </summary>
    public virtual bool IsSameAs(Operand other)
    {
        if (other == null || GetNodeKind() != other.GetNodeKind())
        {
            return false;
        }
        object a = GetValue();
        object b = other.GetValue();
        return a == null ? b == null : a.Equals(b);
    }

    /// <summary>
    /// The operand itself when it matches the target, else null; operators and functions also search their operands.
    /// </summary>
    public virtual Operand FindMatch(Operand target)
    {
        return IsSameAs(target) ? this : null;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        AppendTo(builder, null);
        return builder.ToString();
    }
}
