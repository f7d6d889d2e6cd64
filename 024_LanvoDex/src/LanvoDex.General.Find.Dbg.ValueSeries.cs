/// <summary>
/// Holds a count and an array of doubles, exposes them read-only by index, and renders the first
/// count values as one tab-separated line.
/// </summary>
internal class ValueSeries {
    private double[] values;
    private int count;
    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < count; i++) {
            builder.Append(values[i]);
            // A tab goes only between values, so three values give "a\tb\tc", and a count of 0
            // gives an empty string.
            if (i != count - 1) {
                builder.Append('\t');
            }
        }
        return builder.ToString();
    }
    internal int Count {
        get { return count; }
    }
    internal double this[int index] {
        get { return values[index]; }
    }
    public ValueSeries() {
    }
}
