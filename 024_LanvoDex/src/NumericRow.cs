/// <summary>
/// Exposes the first count values of a double array through Count and a read-only indexer. ToString
/// joins those values with tab characters in the current culture's number format, so 1.5 and 2 give
/// "1.5", a tab, then "2".
/// </summary>
internal class NumericRow {
    private double[] values;
    private int count;

    public override string ToString() {
        System.Text.StringBuilder builder = (new System.Text.StringBuilder());
        for (int i = 0; (i < count); i = (i + 1)) {
            if ((0 < i)) {
                builder.Append('\t');
            }
            builder.Append(values[i]);
        }
        return builder.ToString();
    }

    internal int Count {
        get {
            return count;
        }
    }

    internal double this[int index] {
        get {
            return values[index];
        }
    }
}
