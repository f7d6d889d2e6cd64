using System.Collections;

internal class AdjustmentValues {
    public ArrayList Values;

    internal AdjustmentValues() {
        Values = new ArrayList();
    }
}
