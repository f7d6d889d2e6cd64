/// <summary>
/// Turns a subclass's available character count into a result count, dropping one for a sign and
/// capping at 11, so 14 with a sign gives 11; MeasureCharWidth returns a tenth of GetFont's width
/// for a RecordTableEnumerator.b string.
/// </summary>
internal abstract class DimensionCalculatorBase : CountSourceBase
{
	private const int MaxCharCount = 11;

	protected DimensionCalculatorBase()
	{
	}

	protected abstract int GetAvailableCharCount(string text);

	public int GetCount(string text, bool hasSign)
	{
		int count = GetAvailableCharCount(text);
		if (hasSign)
		{
			count--;
		}
		if (count > MaxCharCount)
		{
			return MaxCharCount;
		}
		return count;
	}

	protected virtual double MeasureCharWidth(FontCacheKey font)
	{
		return font.GetFont(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) / 10d;
	}
}
