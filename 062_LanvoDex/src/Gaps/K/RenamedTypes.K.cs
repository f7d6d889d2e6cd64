// Type aliases of session 19 LX7: a scrambled name in the built files joined to the class it stands for.
// sprṇ: 062 ChartDataSource's name (fallback; fallback.Parent() = the cached values) of the series data reference written in
// Gaps/K/SeriesValuesReference.K.cs (its 015 twin NamedAction2 holds 015's value series, not 062 ChartSeriesValues).
global using sprṇ = global::SeriesValuesReference;
