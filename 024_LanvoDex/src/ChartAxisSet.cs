/// <summary>
/// Builds an axis style entry from three factory values, each derived from the context's series
/// count, with the vertical flag passed to one of them. Both overrides return an indexed entry
/// through jgq; they differ only in whether jgp().ahnf() or jgp().ahng() supplies the lookup.
/// </summary>
internal class ChartAxisSet : FillStyle {
	public ChartAxisSet(ChartContext context, bool vertical) : base(context) {
		jgq(new StyleEntry(ChartAxisFactory.wso(context.SeriesCount()), ChartAxisFactory.wsn(context.SeriesCount(), vertical), ChartAxisFactory.wsq(context.SeriesCount())));
	}

	internal override ChartAxis2 __n5feceb66ffc86f38d952786c(int index) {
		return jgq(index, jgp().ahnf().aezv());
	}

	internal override ChartAxis2 GetSecondaryAxis(int index) {
		return jgq(index, jgp().ahng().aezv());
	}
}
