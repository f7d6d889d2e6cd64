/*
 * Models a function call as a node that pairs a source formula with its argument operands.
 * SetItems stores the arguments, turning an empty array into null, and checks their count against
 * the bounds of the formula's argument list. GetValueKind and ToArea both use HasErrorItem, which
 * finds Error-valued arguments in slots that do not expect Error. AppendTo writes the name
 * followed by the bracketed arguments, and IsSameAs and FindMatch compare nodes by name and
 * arguments, searching the arguments recursively.
 */
using System.Text;

internal partial class ItemListExpression : FunctionExpressionBase
{
    private SourceFormula source;
    private Operand[] items;

    public ItemListExpression(SourceFormula formula) { source = formula; }
    public SourceFormula GetContext() => source;
    public override NodeKind5 GetNodeKind() => NodeKind5.Function;
    public override object GetValue() => source;

    public override ValueKind2 GetValueKind(ParseContext context)
    {
        // The cast requires the argument list returned by the source formula to be a
        // ResultTypeInfo.
        ValueKind2 kind = ((ResultTypeInfo)source.GetArguments()).GetResultKind();
        if (kind != ValueKind2.Error && items != null && items.Length > 0 && HasErrorItem(context))
        {
            return ValueKind2.Error;
        }
        return kind;
    }
    /// <summary>
    /// Call this only when items is non-null. Item i is checked against argument kind i, and null
    /// items are skipped.
    /// </summary>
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

    /// <summary>
    /// The code is 33 when the argument list reports a value result, otherwise 34.
    /// </summary>
    public override byte GetTokenCode() => source.GetArguments().IsValueResult() ? (byte)33 : (byte)34;
    public int GetItemCount() => items == null ? 0 : items.Length;
    public Operand[] GetItems() => items;
    public void SetItems(Operand[] values)
    {
        // An empty array is stored as null, so GetItemCount gives 0 and AppendTo writes just "()".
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
        // For example, with a lower count of 1 and an upper count of 3, passing four items throws.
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
            // Localized cells separate arguments with ';' and every other context uses ','.
            char separator = (context != null && context.GetCellKind() == CellKind4.Localized) ? ';' : ',';
            Operand[] operands = items;

            for (int i = 0; i < operands.Length; i++)
            {
                Operand operand = operands[i];
                if (operand != null)
                {
                    operand.AppendTo(builder, context);
                }
                // A separator follows every slot, null ones included, so items a, null, b first
                // produce "a,,b," and the empty slot keeps its position.
                builder.Append(separator);
            }
            // This removes the trailing separator, turning "a,,b," into "a,,b".
            builder.Length = builder.Length - 1;
        }
        builder.Append(')');
    }
    protected override Operand Compute(ParseContext context) => null;
    public override AreaTag ToArea(ParseContext context, ValueKind2 kind)
    {
        Opcode opcode = source.GetOpcode();
        if (opcode == Opcode.Rand)
        {
            return new EmptyResult((Operand)this);
        }
        // Offset calls, and formulas whose declared kind is Error, skip this branch. Calls with
        // arguments are wrapped as array expressions in an array context, when Error is requested,
        // or when an argument errors.
        if (opcode != Opcode.Offset
            && ((ResultTypeInfo)source.GetArguments()).GetResultKind() != ValueKind2.Error
            && items != null && items.Length > 0
            && (IsSatisfied(context, kind) || HasErrorItem(context)))
        {
            return new ArrayExpression(this, context, kind);
        }
        // Otherwise the simplified operand supplies the area, and a null result gives an
        // EmptyResult over null.
        Operand operand = Simplify(context);
        if (operand == null)
        {
            return new EmptyResult((Operand)null);
        }
        return operand.ToArea(context, kind);
    }
    /// <summary>
    /// The context must be non-null. An array context always qualifies, and any other context
    /// qualifies only for the Error kind.
    /// </summary>
    internal static bool IsSatisfied(ParseContext context, ValueKind2 kind) => !context.IsArrayContext() ? (kind == ValueKind2.Error) : true;
    public override bool IsSameAs(Operand other)
    {
        if (other.GetNodeKind() != NodeKind5.Function)
        {
            return false;
        }
        // The cast requires every Function-kind node to be an ItemListExpression.
        ItemListExpression expression = (ItemListExpression)other;
        if (source.GetName() != expression.source.GetName())
        {
            return false;
        }
        return CellValueEvaluator.AreEqual(items, expression.items);
    }
    /// <summary>
    /// This returns this node on a match, otherwise the first match found depth-first among the
    /// non-null items in order.
    /// </summary>
    public override Operand FindMatch(Operand other)
    {
        if (IsSameAs(other))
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
