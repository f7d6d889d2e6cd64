internal partial class PageCollection : IPageElement
{
	public PageCollection()
	{
		// Created here so AddPage never meets a null list.
		vii = new System.Collections.ArrayList();
	}

	public void AddPage(Page2 page)
	{
		vii.Add(page);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.ArrayList GetPages()
	{
		// Returns the stored list itself, so caller changes alter this collection.
		return vii;
	}

	public override void Accept(Visitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
