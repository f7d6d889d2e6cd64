// Class held by no folder: a number operand of a formula, written from its callers (the arithmetic operators
// make it from their results, CellValueEvaluator reads numbers through it, BoolValue/TextValue convert to it);
// the number-valued sibling of BoolValue and TextValue.
using System.Globalization;
using System.Text;

internal class NumberConstant : ArrayBase
{
    internal static readonly NumberConstant Zero = new NumberConstant(0d);

    private readonly double _value;

    public NumberConstant(double value)
    {
        _value = value;
    }

    public double GetNumber()
    {
        return _value;
    }

    public override NodeKind5 GetNodeKind()
    {
        return NodeKind5.Number;
    }

    public override object GetValue()
    {
        return _value;
    }

    public override byte GetTokenCode()
    {
        return 31;
    }

    public override bool IsScalar()
    {
        return true;
    }

    public override bool SetStack(EvaluationContext2 context)
    {
        return false;
    }

    public override NumberConstant ToNumber(ParseContext context, ArrayFlags flags)
    {
        return this;
    }

    public override TextValue ToText(ParseContext context)
    {
        // A number shown as text keeps 15 significant digits, as a cell in General format shows it.
        return new TextValue(_value.ToString("G15", CultureInfo.InvariantCulture));
    }

    public override BoolValue ToBoolean(ParseContext context)
    {
        return _value != 0d ? BoolValue.True : BoolValue.False;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append(_value.ToString("R", CultureInfo.InvariantCulture));
    }

    public override bool IsSameAs(Operand other)
    {
        return other != null && other.GetNodeKind() == NodeKind5.Number && ((NumberConstant)other)._value == _value;
    }
}
