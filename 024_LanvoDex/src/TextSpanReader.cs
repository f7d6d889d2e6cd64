/*
 * Writes a non-negative integer as a run of weighted symbols from the definition, taking the
 * heaviest symbol first and using each at most three times. Negative values, zero without a
 * zero-weight symbol, and values that cannot be built this way go to the definition's fallback
 * formatter.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class TextSpanReader : TextLayoutBase
{
    public TextSpanReader(IRegistrable definition)
        : base(definition)
    {
    }

    public override string Format(int value)
    {
        if (value < 0)
        {
            return Definition.Fallback.Format(value);
        }
        // Sorted on every call so the enumeration below runs heaviest first and the last symbol is
        // the lightest.
        Definition.Symbols.Sort(new Comparison<IRegistrable.TextRun>(CompareByWeightDescending));
        if (value == 0)
        {
            // Only a symbol of weight 0, which sorts last, can stand for zero.
            if (Definition.Symbols[Definition.Symbols.Count - 1].Weight != 0)
            {
                return Definition.Fallback.Format(value);
            }
            return Definition.Symbols[Definition.Symbols.Count - 1].Text;
        }
        StringBuilder builder = new StringBuilder();
        IEnumerator<IRegistrable.TextRun> enumerator = Definition.Symbols.GetEnumerator();
        int remaining = value;
        while (remaining > 0)
        {
            // Running out of symbols before the value is reached sends it to the fallback; with
            // symbols 10, 5 and 1, the value 7 gives the 5 symbol then two 1 symbols.
            if (!enumerator.MoveNext())
            {
                return Definition.Fallback.Format(value);
            }
            // With symbols 10, 5 and 1, the value 40 gives a repeat of 4 for the 10 symbol, more
            // than three, so it goes to the fallback.
            int repeat = remaining / enumerator.Current.Weight;
            if (repeat > 3)
            {
                return Definition.Fallback.Format(value);
            }
            while (repeat > 0)
            {
                builder.Append(enumerator.Current.Text);
                // Subtracting per copy leaves the remainder for the lighter symbols that follow.
                remaining -= enumerator.Current.Weight;
                repeat--;
            }
        }
        return builder.ToString();
    }

    private static int CompareByWeightDescending(IRegistrable.TextRun first, IRegistrable.TextRun second)
    {
        // Negating CompareTo reverses the order, so heavier weights sort first.
        return first.Weight.CompareTo(second.Weight) * -1;
    }
}
