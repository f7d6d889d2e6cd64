/// <summary>
/// Holds page, line and word totals as plain mutable integers.
/// </summary>
internal class FormatCounters
{
	internal int pageCount;
	internal int lineCount;
	internal int wordCount;
}
