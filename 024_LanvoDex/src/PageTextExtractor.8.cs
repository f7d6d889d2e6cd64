internal partial class PageTextExtractor
{
	private static int EntryTotal;

	static PageTextExtractor()
	{
		EntryTotal = 50;
	}
}
