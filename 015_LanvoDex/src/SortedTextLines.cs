/*
 * Writes a counter value additively from the style's weighted symbols, taking the largest weight
 * first and repeating each symbol as often as it fits. Values that cannot be written this way go
 * to the fallback style.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class SortedTextLines : CounterFormatter
{
    public SortedTextLines(AlphabetSource styleDeclarationValue)
        : base(styleDeclarationValue)
    {
    }

    public override string FormatCore(int step)
    {
        if (step < 0)
        {
            return CounterStyle().Fallback().FormatValue(step);
        }

        // Sorts the style's own list in place on every call, largest weight first; both the zero
        // check and the loop rely on that order.
        CounterStyle().AdditiveSymbols().Sort(new Comparison<AlphabetSource.LineBox>(CompareByWeight));

        if (step == 0)
        {
            // After the sort, the last symbol has the smallest weight, and zero is written only if
            // that weight is 0.
            if (CounterStyle().AdditiveSymbols()[CounterStyle().AdditiveSymbols().Count - 1].Weight() != 0)
            {
                return CounterStyle().Fallback().FormatValue(step);
            }
            return CounterStyle().AdditiveSymbols()[CounterStyle().AdditiveSymbols().Count - 1].Symbol();
        }

        StringBuilder strFrame = new StringBuilder();
        IEnumerator<AlphabetSource.LineBox> e = CounterStyle().AdditiveSymbols().GetEnumerator();
        int lastPercentage = step;

        while (lastPercentage > 0 && e.MoveNext())
        {
            // With weights 10, 5 and 1 for X, V and I, 17 gives X (7 left), then V (2 left), then
            // II, so XVII. The value 40 needs four X and falls back.
            int numOfFrames = lastPercentage / e.Current.Weight();
            if (numOfFrames > 3)
            {
                return CounterStyle().Fallback().FormatValue(step);
            }
            while (numOfFrames > 0)
            {
                strFrame.Append(e.Current.Symbol());
                lastPercentage -= e.Current.Weight();
                numOfFrames--;
            }
        }
        // A remainder means the symbols cannot add up to the value exactly.
        if (lastPercentage > 0)
        {
            return CounterStyle().Fallback().FormatValue(step);
        }

        return strFrame.ToString();
    }

    private static int CompareByWeight(AlphabetSource.LineBox a, AlphabetSource.LineBox b)
    {
        // Negating the ascending comparison gives descending order.
        return (a.Weight().CompareTo(b.Weight()) * -1);
    }
}
