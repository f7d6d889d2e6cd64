/// <summary>
/// For a positive value, picks the symbol at (value - 1) % count and writes it (value - 1) / count
/// + 1 times. With 3 symbols, value 5 gives index 1 and repeat 1, so the second symbol is written
/// twice. Zero and negative values go to the context's fallback formatter.
/// </summary>
internal class SymbolicCounter : CounterStyleFormatter
{
    public SymbolicCounter(CounterContext context) : base(context)
    {
    }

    public override string Format(int value)
    {
        if (value <= 0)
        {
            return CounterStyle().GetFallback().Format(value);
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int count = CounterStyle().GetSymbols().Count;
        int index = (value - 1) % count;
        int repeat = (value - 1) / count;

        while (repeat >= 0)
        {
            builder.Append(CounterStyle().GetSymbols()[index]);
            repeat = repeat - 1;
        }

        return builder.ToString();
    }
}
