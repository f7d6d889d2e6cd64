/*
 * Gives expression nodes default behaviour: they evaluate as plain values and simplify to
 * themselves. Conversions to number, text and boolean first call Reduce, then hand off to whatever
 * it returns. Reduce works one of two ways. With no Cell3 it simplifies repeatedly. With a Cell3
 * it writes a record through that cell and returns the cell's empty value. Nodes compare equal by
 * Kind and Value, and their text comes from AppendTo.
 */
using System;
using System.Text;

internal abstract class ExprNode : Expression
{
    public abstract override void AppendTo(System.Text.StringBuilder builder, ParseContext context);
    public abstract byte Priority { get; }
    public abstract override SlotKind Kind { get; }
    public abstract override object Value { get; }

    private Expression parent;

    public Expression Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public override Expression Root
    {
        // Follows parent links upward, so a node without a parent is its own root.
        get { return parent != null ? parent.Root : this; }
    }

    public override ValueKind Evaluate(ParseContext context)
    {
        return ValueKind.Value;
    }

    public override Expression Simplify(ParseContext context)
    {
        return this;
    }

    public override Expression Reduce(ParseContext context)
    {
        // A null cell means plain reduction: Simplify is applied again on each result until it
        // returns the same node or null.
        Cell3 cell = CreateContext;
        if (cell == null)
        {
            Expression result = Simplify(context);
            if (result == this || result == null)
            {
                return result;
            }
            // For example, if A simplifies to B and B simplifies to itself, A reduces to B.
            return result.Reduce(context);
        }
        if (cell.IsSaveValid(context))
        {
            // The cell is detached during WriteRecord so that any Reduce reached during the write
            // takes the no-cell path; it is reattached afterwards.
            AttachCell(null);
            cell.WriteRecord(this, context, true);
            AttachCell(cell);
        }
        return cell.CreateEmptyValue(context);
    }

    public virtual Cell3 CreateContext
    {
        get { return null; }
    }

    public override bool AttachCell(Cell3 cell)
    {
        return true;
    }

    public virtual bool IsDynamic
    {
        get { return false; }
    }

    public override Expression GetElement(int row, int column, ParseContext context)
    {
        return this;
    }

    public override DoubleConstant ToNumber(ParseContext context, Binding binding)
    {
        Expression reduced = Reduce(context);
        if (reduced == null)
        {
            // A null reduction becomes zero only when HasFlagFour holds for the binding, otherwise
            // null.
            if (FormulaEvaluator5.HasFlagFour(binding))
            {
                return DoubleConstant.Zero2;
            }
            return null;
        }
        // A node that reduces to itself has no numeric form; returning null here stops ToNumber
        // from calling itself again.
        if (reduced == this)
        {
            return null;
        }
        return reduced.ToNumber(context, binding);
    }

    public override StringValue Lookup(ParseContext context)
    {
        Expression reduced = Reduce(context);
        // The body always returns, so this loop runs at most once and acts as a condition.
        while (reduced != null && reduced != this)
        {
            StringValue text = reduced.Lookup(context);
            return text;
        }
        return null;
    }

    public override BoolValue ToBoolean(ParseContext context)
    {
        Expression reduced = Reduce(context);
        while (reduced != null && reduced != this)
        {
            return reduced.ToBoolean(context);
        }
        return null;
    }

    public override ArrayRange ToRange(ParseContext context, ValueKind kind)
    {
        return new ConstantExpression(this);
    }

    public virtual string ToString(ParseContext context)
    {
        StringBuilder builder = new StringBuilder();
        AppendTo(builder, context);
        return builder.ToString();
    }

    public override string ToString()
    {
        return ToString(null);
    }

    public virtual OwnershipLink Operand
    {
        get { return null; }
        set { }
    }

    public virtual bool RefersTo(int row, int column)
    {
        return false;
    }

    public override bool IsSame(Expression other)
    {
        // Kinds must match first; then two null values count as equal, one null does not, and
        // otherwise Equals decides.
        if (Kind != other.Kind)
        {
            return false;
        }
        object a = Value;
        object b = other.Value;
        if (a == null)
        {
            if (b != null)
            {
                return false;
            }
        }
        else if (b == null || !a.Equals(b))
        {
            return false;
        }
        return true;
    }

    public override Expression Merge(Expression other)
    {
        // Merging succeeds only for an equal node and yields this node; otherwise null.
        if (IsSame(other))
        {
            return this;
        }
        return null;
    }
}
