/// <summary>
/// Tracks a position in a PageCollection: MoveNext increments PageIndex and reloads Current through
/// pjx, and IsInRange compares PageIndex against pka's result.
/// </summary>
internal class PageCursor
{
	public int PageIndex;

	public PageCollection Pages;

	public int Current;

	public PageCursor(PageCollection pages, int pageIndex, int current)
	{
		Pages = pages;
		PageIndex = pageIndex;
		Current = current;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsInRange()
	{
		return Pages.pka() <= PageIndex;
	}

	public void MoveNext()
	{
		PageIndex++;
		Current = Pages.pjx(PageIndex);
	}
}
