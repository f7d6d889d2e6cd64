internal class NumberingFormatter : CounterStyleFormatter
{
    public NumberingFormatter(CounterContext context) : base(context)
    {
    }

    public override string Format(int value)
    {
        if (value <= 0)
        {
            return CounterStyle().Fallback().Format(value);
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int symbolCount = CounterStyle().Symbols().Count;
        while (value != 0)
        {
            value--;
            int index = value % symbolCount;
            builder.Insert(0, CounterStyle().Symbols()[index]);
            value /= symbolCount;
        }
        return builder.ToString();
    }
}
