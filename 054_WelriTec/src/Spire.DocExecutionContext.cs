/*
 * Keeps one converter per thread: GetCurrent lazily creates an HtmlTableConverter for a thread
 * that has none, and SetCurrent replaces it but rejects null.
 */
using WelriTec;

internal class ExecutionContext
{
	[System.ThreadStatic]
	private static ConverterBase current;

	internal static ConverterBase GetCurrent()
	{
		if (current == null)
		{
			current = new HtmlTableConverter();
		}
		return current;
	}

	internal static void SetCurrent(ConverterBase converter)
	{
		if (converter == null)
		{
			throw new System.ArgumentNullException(BookmarkStart.b("", 17));
		}
		current = converter;
	}
}
