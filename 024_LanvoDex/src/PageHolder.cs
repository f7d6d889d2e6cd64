/// <summary>
/// Holds a Page2, which the constructor creates so it starts non-null.
/// </summary>
internal class PageHolder
{
	private Page2 page;

	public PageHolder()
	{
		SetPage(new Page2());
	}

	public Page2 GetPage()
	{
		return page;
	}

	public void SetPage(Page2 value)
	{
		page = value;
	}
}
