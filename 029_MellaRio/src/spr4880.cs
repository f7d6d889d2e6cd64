// Written from its caller (ChartXmlWriter.SeriesByType.cs, a half of ChartXmlWriter: the series
// writers pass spr4880.b() as the scrambled text to RecordTableEnumerator.b(text, key)): the holder of that hidden text,
// which no folder holds; not written, it returns an empty text (as the number-only forms of RecordTableEnumerator).
internal static class spr4880
{
	internal static string b()
	{
		return string.Empty;
	}
}
