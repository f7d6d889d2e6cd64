/// <summary>
/// Orders ChartSeriesGroup objects by Order() ascending and breaks ties by GetIndex() ascending; an
/// argument of any other type fails the cast and throws.
/// </summary>
internal class RowOrderComparer : System.Collections.IComparer {
    public int Compare(object A_0, object A_1) {
        ChartSeriesGroup a = (ChartSeriesGroup)A_0;
        ChartSeriesGroup b = (ChartSeriesGroup)A_1;
        if (a.Order() > b.Order()) {
            return 1;
        }
        if (a.Order() != b.Order()) {
            return -1;
        }
        if (a.GetIndex() < b.GetIndex()) {
            return -1;
        }
        if (a.GetIndex() > b.GetIndex()) {
            return 1;
        }
        return 0;
    }
    public RowOrderComparer() {
    }
}
