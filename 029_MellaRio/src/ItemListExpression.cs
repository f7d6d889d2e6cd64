using System.Text;

internal partial class ItemListExpression : FunctionExpressionBase
{
    public ItemListExpression(SourceFormula formula) { source = formula; }
    public SourceFormula GetContext() => source;
    public override NodeKind5 GetKind() => NodeKind5.Function;
    public override object GetValue() => source;

    public override ValueKind2 Evaluate(ParseContext context)
    {
        ValueKind2 kind = ((ResultTypeInfo)source.GetArguments()).GetResultKind();
        if (kind != ValueKind2.Error && items != null && items.Length > 0 && HasErrorItem(context))
        {
            return ValueKind2.Error;
        }
        return kind;
    }
    private bool HasErrorItem(ParseContext context)
    {
        ArgumentList arguments = source.GetArguments();
        for (int i = 0; i < items.Length; i++)
        {
            Operand item = items[i];

            if (item != null && arguments.GetArgumentKind(i) != ValueKind2.Error && item.GetValueKind(context) == ValueKind2.Error)
            {
                return true;
            }
        }
        return false;
    }

    public override byte GetPriority() => source.GetArguments().IsValueResult() ? (byte)33 : (byte)34;
    public int GetItemCount() => items == null ? 0 : items.Length;
    public Operand[] GetItems() => items;
    public void SetItems(Operand[] values)
    {
        if (values != null && values.Length < 1)
        {
            values = null;
        }
        items = values;
        if (values == null)
        {
            return;
        }

        ArgumentList arguments = source.GetArguments();
        if (values.Length > arguments.GetUpperCount() || values.Length < arguments.GetLowerCount())
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, "cNhwMuUW" + source.GetName());
        }
    }
    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append(source.GetName());
        builder.Append('(');
        if (items != null && items.Length > 0)
        {
            char separator = (context != null && context.GetCellKind() == CellKind4.Localized) ? ';' : ',';
            Operand[] operands = items;

            for (int i = 0; i < operands.Length; i++)
            {
                Operand operand = operands[i];
                if (operand != null)
                {
                    operand.WriteTo(builder, context);
                }
                builder.Append(separator);
            }
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }
    protected override Operand FindItem(ParseContext context) => null;
    public override AreaTag CreateEvaluator(ParseContext context, ValueKind2 kind)
    {
        Opcode opcode = source.GetOpcode();
        if (opcode == Opcode.Rand)
        {
            return new EmptyResult((Operand)this);
        }
        if (opcode != Opcode.Offset
            && ((ResultTypeInfo)source.GetArguments()).GetResultKind() != ValueKind2.Error
            && items != null && items.Length > 0
            && (IsSatisfied(context, kind) || HasErrorItem(context)))
        {
            return new ArrayExpression(this, context, kind);
        }
        Operand operand = ResolveOperand(context);
        if (operand == null)
        {
            return new EmptyResult((Operand)null);
        }
        return operand.CreateTag(context, kind);
    }
    internal static bool IsSatisfied(ParseContext context, ValueKind2 kind) => !context.IsArrayContext() ? (kind == ValueKind2.Error) : true;
    public override bool IsEqualTo(Operand other)
    {
        if (other.GetNodeKind() != NodeKind5.Function)
        {
            return false;
        }
        ItemListExpression expression = (ItemListExpression)other;
        if (source.GetName() != expression.source.GetName())
        {
            return false;
        }
        return CellValueEvaluator.ItemsEqual(items, expression.items);
    }
    public override Operand Reduce(Operand other)
    {
        if (Matches(other))
        {
            return this;
        }
        if (items == null || items.Length <= 0)
        {
            return null;
        }
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            Operand found = items[i].FindMatch(other);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
