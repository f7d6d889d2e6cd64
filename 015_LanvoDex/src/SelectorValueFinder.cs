/*
 * Formats counter values by cycling through the counter style's symbols in order, ignoring the
 * number passed in.
 */
using System;
using System.Linq;

internal class SelectorValueFinder : sprἵ
{
    private int index;

    public SelectorValueFinder(CounterStyleType style)
        :
        base(style)
    {
    }

    public override String FormatNumber(Int32 number)
    {
        if (CounterStyle().ᜊ().Count == 0)
        {
            return string.Empty;
        }

        String symbol = CounterStyle().ᜊ()[this.index];
        this.index++;

        // Resetting index restarts the cycle: with three symbols, calls return the first, second,
        // third, then the first again.
        if (this.index == CounterStyle().ᜊ().Count)
        {
            this.index = 0;
        }

        return symbol;
    }
}
