/// <summary>
/// Looks up FontMetrics2 for a given ChartDocument.
/// </summary>
internal interface IFontLookup
{
	FontMetrics2 Lookup(ChartDocument document);
}
