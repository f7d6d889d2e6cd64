// Type aliases of session 19 LX7: a scrambled name in the built files joined to the class it stands for.
// sprṇ: 062 ChartDataSource's name (fallback; fallback.Parent() = the cached values) of the series data reference written in
// Gaps/K/SeriesValuesReference.K.cs (its 015 twin NamedAction2 holds 015's value series, not 062 ChartSeriesValues).
global using sprṇ = global::SeriesValuesReference;
// FontCache2: 015's name (SessionAdapter: new FontCache2(actionContext.Data) as its ResourceCacheBase) of the run-font cache by run
// properties over the document loader, built as 062 CachedFontResolver (ResourceCacheBase.GetMetrics); 015 FontCache2.cs is the same
// cache again (not built); 062 ChartContext2.Workbook() holds the same cache (its name sprḈ there mended).
global using FontCache2 = global::CachedFontResolver;
