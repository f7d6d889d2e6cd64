// Type aliases: a scrambled name in the built files joined to the class it stands for.
// FontCache2: 015's name (SessionAdapter: new FontCache2(actionContext.Data) as its ResourceCacheBase) of the run-font cache by run
// properties over the document loader, built as 062 CachedFontResolver (ResourceCacheBase.GetMetrics); 015 FontCache2.cs is another copy
// of the cache (not built); 062 ChartContext2.Workbook() holds the same cache (its name sprḈ there mended).
global using FontCache2 = global::CachedFontResolver;
