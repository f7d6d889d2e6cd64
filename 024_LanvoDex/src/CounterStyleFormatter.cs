/// <summary>
/// Turns an integer into counter text for one counter style, with one subclass per style type. Each
/// subclass implements Format and reads its settings through CounterStyle(), which returns the
/// context given to the constructor. Create reads the context's style type once and returns the
/// matching subclass: Symbolic gives SymbolicCounter, Alphabetic gives NumberingFormatter,
/// Repeating gives CyclicCounter, Additive gives AdditiveCounter, NonRepeating gives FixedCounter
/// and Numeric gives SymbolNumberFormatter. Any other style type throws NotSupportedException.
/// </summary>
internal abstract class CounterStyleFormatter
{
    private CounterContext context;

    public abstract string Format(int value);

    protected CounterStyleFormatter(CounterContext context)
    {
        this.context = context;
    }

    protected CounterContext CounterStyle()
    {
        return context;
    }

    public static CounterStyleFormatter Create(CounterContext context)
    {
        switch (context.GetStyleType())
        {
            case CounterContext.CounterStyleType.Symbolic:
                return new SymbolicCounter(context);
            case CounterContext.CounterStyleType.Alphabetic:
                return new NumberingFormatter(context);
            case CounterContext.CounterStyleType.Repeating:
                return new CyclicCounter(context);
            case CounterContext.CounterStyleType.Additive:
                return new AdditiveCounter(context);
            case CounterContext.CounterStyleType.NonRepeating:
                return new FixedCounter(context);
            case CounterContext.CounterStyleType.Numeric:
                return new SymbolNumberFormatter(context);
            default:
                throw new System.NotSupportedException();
        }
    }
}
