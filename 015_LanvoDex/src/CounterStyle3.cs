/// <summary>
/// Base for the counter formatters. Create picks one subclass for each of the six style types of a
/// CounterStyle2 rule and throws NotSupportedException for any other type. The chosen subclass
/// turns an integer into text through Format and can read its rule back through GetRule.
/// </summary>
internal abstract class CounterStyle3
{
    private CounterStyle2 style;
    public abstract string Format(int value);
    protected CounterStyle3(CounterStyle2 style)
    {
        this.style = style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected CounterStyle2 GetRule()
    {
        return style;
    }
    public static CounterStyle3 Create(CounterStyle2 style)
    {
        switch (style.Style)
        {
            case CounterStyle2.CounterStyleType.Repeating:
                return new StringListAccessor(style);
            case CounterStyle2.CounterStyleType.Numeric:
                return new EncoderBase(style);
            case CounterStyle2.CounterStyleType.Alphabetic:
                return new BaseNumberFormatter(style);
            case CounterStyle2.CounterStyleType.Symbolic:
                return new ColumnLabel(style);
            case CounterStyle2.CounterStyleType.Additive:
                return new TextLineBuilder(style);
            case CounterStyle2.CounterStyleType.NonRepeating:
                return new ConcatenatedList(style);
        }
        throw new System.NotSupportedException();
    }
}
