/// <summary>
/// A chart element that never reports itself empty and yields two messages, a ValueSeriesFormat and
/// a CodeTable, built from sok and soj.
/// </summary>
internal class ChartSeriesSet : ChartElementBase {
    public ChartSeriesSet(ChartModelHost A_0, int A_1) : base(A_0, A_1) { }

    public override bool IsEmpty { get { return false; } }

    protected override Message[] __nef2d127de37b942baad06145() {
        return new Message[] {
                            new ValueSeriesFormat(3, 10, sok, soj),
                            new CodeTable(3, 1, sok, soj)
                         };
    }
}
