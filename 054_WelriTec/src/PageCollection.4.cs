/*
 * Holds a list of pages and disposes each of them when the collection is disposed.
 */
using System;
using System.Collections.Generic;

internal class PageCollection : IDisposable
{
	private List<Page2> pages;

	public List<Page2> Pages
	{
		get
		{
			return this.pages;
		}
	}

	public PageCollection()
	{
		this.pages = new List<Page2>();
	}

	/// <summary>
	/// A second call returns at once because pages is already null; null entries are skipped, and
	/// Pages returns null afterwards.
	/// </summary>
	public void Dispose()
	{
		if (this.pages == null)
		{
			return;
		}
		int count = this.pages.Count;
		for (int i = 0; i < count; i++)
		{
			Page2 page = this.pages[i];
			if (page != null)
			{
				page.Dispose();
			}
			this.pages[i] = null;
		}
		this.pages.Clear();
		this.pages = null;
	}
}
