/// <summary>
/// Ignores the number it is given and returns the entries of CounterStyle.wiy in turn, wrapping
/// after the last one. An empty list yields an empty string.
/// </summary>
internal class SequenceLabelProvider : CounterFormatter {
    private int index;

    public SequenceLabelProvider(AlphabetSource A_0) : base(A_0) { }

    public override string __n5feceb66ffc86f38d952786c(int A_0) {
        if (CounterStyle.wiy.Count == 0) {
 	return string.Empty;
}

        string a = CounterStyle.wiy[index];
        index++;

        if (index == CounterStyle.wiy.Count) {
 	index = 0;
}

        return a;
    }
}
