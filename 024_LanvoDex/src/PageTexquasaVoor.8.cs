internal partial class PageTexquasaVoor
{
	private static int EntryTotal;

	static PageTexquasaVoor()
	{
		EntryTotal = 50;
	}
}
