/*
 * Formats a counter value additively with the symbols of a counter-style rule. It greedily takes
 * the largest symbol first and falls back to the rule's ResolveAction when the value cannot be
 * expressed.
 */
using System;
using System.Collections.Generic;

internal class TextLineBuilder : CounterStyle3
{
    public TextLineBuilder(CounterStyle2 rule) : base(rule) { }

    public override string Format(int value)
    {
        if (value < 0)
            return GetRule().ResolveAction.Format(value);

        // The rule's own Additives list is sorted in place on every call, with the largest Number
        // first.
        GetRule().Additives.Sort(CompareByNumberDescending);

        if (value == 0)
        {
            // Zero can be written only by a symbol whose Number is 0; after the sort, such a
            // symbol sits last.
            if (GetRule().Additives[GetRule().Additives.Count - 1].Number != 0)
                return GetRule().ResolveAction.Format(value);

            return GetRule().Additives[GetRule().Additives.Count - 1].Text;
        }

        var symbolText = new System.Text.StringBuilder();
        var symbolEnumerator = (IEnumerator<CounterStyle2.AdditiveSymbol>)GetRule().Additives.GetEnumerator();
        var remaining = value;

        while (remaining > 0)
        {
            if (!symbolEnumerator.MoveNext())
                return GetRule().ResolveAction.Format(value);

            var repeatCount = remaining / symbolEnumerator.Current.Number;

            // No symbol may repeat more than three times. With only I=1, the value 4 falls back.
            if (repeatCount > 3)
                return GetRule().ResolveAction.Format(value);

            while (repeatCount > 0)
            {
                symbolText.Append(symbolEnumerator.Current.Text);
                remaining -= symbolEnumerator.Current.Number;
                repeatCount--;
            }
        }

        return symbolText.ToString();
    }


    private static int CompareByNumberDescending(CounterStyle2.AdditiveSymbol first, CounterStyle2.AdditiveSymbol second)
    {
        int a = first.Number.CompareTo(second.Number);
        return a * -1;
    }
}
