/*
 * Represents a function call in a parsed formula: it pairs a FunctionDefinition with an optional
 * argument array and uses the function's FunctionExpression for the result kind, the
 * argument-count limits and the text form. Arguments arrive through SetElements, and until then,
 * or after an empty array, elements is null and the call counts as having no arguments. Evaluate
 * and ToRange share HasArrayArgument to decide when a non-array function given an array argument
 * yields an array result or an ArrayFormula. IsSame and Merge compare and search nodes by walking
 * the elements.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class ArrayConstant : PairNode
{
    private FunctionDefinition function;
    /// <summary>
    /// Null means no arguments, because SetElements turns an empty array into null.
    /// </summary>
    private Expression[] elements;

    public ArrayConstant(FunctionDefinition function)
    {
        this.function = function;
    }

    [SpecialName]
    public FunctionDefinition Context3()
    {
        return this.function;
    }

    [SpecialName]
    public override SlotKind Operand()
    {
        return SlotKind.Function;
    }

    [SpecialName]
    public override object Tag()
    {
        return this.function;
    }

    public override ValueKind Evaluate(ParseContext context)
    {
        FunctionExpression expression = this.function.GetExpression();
        ValueKind kind = ((ItemHolderBase)expression).ReturnKind();
        return (kind == ValueKind.Array || this.elements == null || this.elements.Length <= 0 || !this.HasArrayArgument(context)) ? kind : ValueKind.Array;
    }

    private bool HasArrayArgument(ParseContext context)
    {
        FunctionExpression expression = this.function.GetExpression();
        for (int index = 0; index < this.elements.Length; ++index)
        {
            Expression element = this.elements[index];
            if (element != null && expression.GetParameterKind(index) != ValueKind.Array && element.GetValueKind(context) == ValueKind.Array)
                return true;
        }
        return false;
    }

    [SpecialName]
    public override byte Root()
    {
        return !this.function.GetExpression().HasFixedArgumentCount() ? (byte)34 : (byte)33;
    }

    [SpecialName]
    public int ElementCount()
    {
        return this.elements == null ? 0 : this.elements.Length;
    }

    [SpecialName]
    public Expression[] Elements()
    {
        return this.elements;
    }

    public void SetElements(Expression[] elements)
    {
        if (elements != null && elements.Length < 1)
            elements = null;
        this.elements = elements;
        if (elements != null)
        {
            FunctionExpression expression = this.function.GetExpression();
            if (elements.Length > expression.MaxArgumentCount() || elements.Length < expression.MinArgumentCount())
                throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("皏湯敭⁴灴桡瑲⁩潣摥⁴摡桤捵⁥摥⁥栧湡敤别⁳湯⁹映ⁱ㵟", 19) + this.function.GetName());
        }
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append(this.function.GetName());
        builder.Append('(');
        if (this.elements != null && this.elements.Length > 0)
        {
            char separator = ',';
            // A null context or any other style uses a comma.
            if (context != null && context.GetSeparatorStyle() == TokenKind4.Semicolon)
                separator = ';';
            Expression[] items = this.elements;
            for (int index = 0; index < items.Length; ++index)
            {
                Expression item = items[index];
                if (item != null)
                    item.AppendTo(builder, context);
                builder.Append(separator);
            }
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }

    protected override Expression Compute(ParseContext context)
    {
        return null;
    }

    public override ArrayRange ToRange(ParseContext context, ValueKind kind)
    {
        FunctionId id = this.function.GetFunctionId();
        // Rand is kept as a constant wrapper around this node rather than simplified.
        if (id == FunctionId.Rand)
            return new ConstantExpression(this);
        // Offset is excluded from array-formula handling; otherwise a non-array function with
        // arguments becomes an ArrayFormula in an array context, when Array is requested, or when
        // any argument is an array.
        if (id != FunctionId.Offset && ((ItemHolderBase)this.function.GetExpression()).ReturnKind() != ValueKind.Array && this.elements != null && this.elements.Length > 0 && (IsEmptyOrError(context, kind) || this.HasArrayArgument(context)))
            return new ArrayFormula(this, context, kind);
        Expression simplified = this.Simplify(context);
        return simplified == null ? new ConstantExpression((Expression)null) : simplified.ToRange(context, kind);
    }

    internal static bool IsEmptyOrError(ParseContext context, ValueKind kind)
    {
        return !context.IsArrayContext() ? kind == ValueKind.Array : true;
    }

    public override bool IsSame(Expression other)
    {
        // other must be non-null; equality needs the same function name and argument arrays that
        // FormulaEvaluator5.ArraysEqual accepts.
        if (other.GetNodeKind() != SlotKind.Function)
            return false;
        ArrayConstant array = (ArrayConstant)other;
        return this.function.GetName() == array.function.GetName() && FormulaEvaluator5.ArraysEqual(this.elements, array.elements);
    }

    public override Expression Merge(Expression node)
    {
        if (this.HasChild(node))
            return this;
        if (this.elements != null)
        {
            for (int index = 0; index < this.elements.Length; ++index)
            {
                if (this.elements[index] != null)
                {
                    Expression parent = this.elements[index].Parent(node);
                    if (parent != null)
                        return parent;
                }
            }
        }
        return null;
    }
}
