/*
 * Holds one PageContent2, created in the constructor and replaceable through the Content property.
 */
#pragma warning disable

internal class ContentHolder
{
	private PageContent2 content;

	public ContentHolder()
	{
		this.Content = new PageContent2();
	}

	public PageContent2 Content
	{
		get
		{
			return this.content;
		}
		set
		{
			this.content = value;
		}
	}
}
