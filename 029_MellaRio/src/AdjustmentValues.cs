using System.Collections;

internal class AdjustmentValues {
    public ArrayList Values;

    internal AdjustmentValues() {
        Values = new ArrayList();
    }

    // The values under the name the other renderings of the shape renderers use.
    internal ArrayList ktl {
        get { return Values; }
    }

    internal ArrayList values {
        get { return Values; }
    }
}
