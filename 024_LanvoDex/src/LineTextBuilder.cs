/// <summary>
/// Writes an integer with a counter style's additive symbols, greedily taking the heaviest symbols
/// first. Whenever the value cannot be written that way, it falls back to
/// swi().ToPdfAction().swi(value).
/// </summary>
internal class LineTextBuilder : AlphabetWriterBase {
    public LineTextBuilder(CounterStyle2 style) : base(style) {
    }
    public override string __n5feceb66ffc86f38d952786c(int value) {
        if (value < 0)
            return swi().ToPdfAction().swi(value);
        // Sorting by descending weight makes the greedy loop pick large symbols first and leaves
        // the smallest weight last, for the zero case.
        swi().GetAdditiveSymbols().Sort(CompareByWeightDescending);
        if (value == 0) {
            if (swi().GetAdditiveSymbols()[swi().GetAdditiveSymbols().Count - 1].GetWeight() != 0)
                return swi().ToPdfAction().swi(value);
            return swi().GetAdditiveSymbols()[swi().GetAdditiveSymbols().Count - 1].GetSymbol();
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        System.Collections.Generic.IEnumerator<CounterStyle2.AdditiveSymbol> enumerator = swi().GetAdditiveSymbols().GetEnumerator();
        int remaining = value;
        while (remaining > 0) {
            if (!enumerator.MoveNext())
                return swi().ToPdfAction().swi(value);
            // With weights 10, 5 and 1, the value 27 yields two 10s, one 5 and two 1s. The value
            // 40 would need four 10s, so it falls back, because more than three repeats of one
            // symbol are refused.
            int repeat = remaining / enumerator.Current.GetWeight();
            if (repeat > 3)
                return swi().ToPdfAction().swi(value);
            while (repeat > 0) {
                stringBuilder.Append(enumerator.Current.GetSymbol());
                remaining -= enumerator.Current.GetWeight();
                repeat--;
            }
        }
        return stringBuilder.ToString();
    }
    private static int CompareByWeightDescending(CounterStyle2.AdditiveSymbol first, CounterStyle2.AdditiveSymbol second)
    {
        // Negating the ascending comparison puts heavier symbols first.
        return first.GetWeight().CompareTo(second.GetWeight()) * -1;
    }
}
