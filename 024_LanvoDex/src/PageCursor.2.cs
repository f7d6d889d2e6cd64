internal class PageCursor
{
	public int PageIndex;

	public PageSource Source;

	public int CurrentPage;

	public PageCursor(PageSource source, int pageIndex, int currentPage)
	{
		this.Source = source;
		this.PageIndex = pageIndex;
		this.CurrentPage = currentPage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool CanAdvance()
	{
		return this.Source.owg() <= this.PageIndex;
	}

	public void Advance()
	{
		// Increment before the lookup so CurrentPage comes from Source.owf for the new index; for
		// example, index 3 becomes 4 and owf(4) is stored.
		this.PageIndex++;
		this.CurrentPage = this.Source.owf(this.PageIndex);
	}
}
