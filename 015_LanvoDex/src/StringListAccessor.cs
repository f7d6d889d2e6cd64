/*
 * Each Format call ignores value, returns Symbols[sup] and advances sup, wrapping to 0 after the
 * last symbol, so symbols come out in rotation; empty Symbols gives an empty string.
 */
using System;

internal partial class StringListAccessor : CounterStyle3
{
    public StringListAccessor(CounterStyle2 rule)
        : base(rule)
    {
    }

    public override string Format(int value)
    {
        if (GetRule().Symbols.Count == 0)
        {
            return string.Empty;
        }
        string result = GetRule().Symbols[sup];
        sup++;
        if (sup == GetRule().Symbols.Count)
        {
            sup = 0;
        }
        return result;
    }
}
