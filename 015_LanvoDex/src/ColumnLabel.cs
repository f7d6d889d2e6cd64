/*
 * Turns a positive number into a label by repeating one symbol from the rule's list, and hands
 * zero and negative numbers to the rule's ResolveAction.
 */
using System.Text;

internal class ColumnLabel : CounterStyle3
{
    public ColumnLabel(CounterStyle2 rule)
        : base(rule)
    {
    }

    public override string Format(int value)
    {
        if (value <= 0)
        {
            return GetRule().ResolveAction.Format(value);
        }
        StringBuilder builder = new StringBuilder();
        int count = GetRule().Symbols.Count;
        int index = value % count;
        // With 26 symbols, 1 gives one copy of Symbols[1], 26 gives one copy of Symbols[0], and 27
        // gives two copies of Symbols[1]; the do-while always appends at least once.
        int repeat = (value - 1) / count;
        do
        {
            builder.Append(GetRule().Symbols[index]);
            repeat--;
        }
        while (repeat >= 0);
        return builder.ToString();
    }
}
