// Written from its callers (DocumentPaginator.RenderPages AddPageToDocument fills one per rendered page and hands it to the document;
// Interfaces.2 ChangedEventHandler takes it; twins DocumentLayouter.2.3 ItemEventArgs, PageLayouter.2 RenderJob):
// a rendered page: its index, the page sizes, its image, the floating-object bounds and bookmark entries, the page count and
// the laid-out pages.
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class PageDescriptor : EventArgs
{
	private int pageIndex;

	private SizeF[] pageSizes;

	private Image image;

	private List<Dictionary<string, BookmarkEntry2>> bookmarkEntries;

	private List<Dictionary<string, RectangleF>> floatingBounds;

	private int pageCount;

	private List<PageLayoutCalculator> pages;

	internal void SetPageIndex(int value)
	{
		pageIndex = value;
	}

	internal void SetPageSizes(SizeF[] value)
	{
		pageSizes = value;
	}

	internal void SetImage(Image value)
	{
		image = value;
	}

	internal void SetBookmarkEntries(List<Dictionary<string, BookmarkEntry2>> value)
	{
		bookmarkEntries = value;
	}

	internal void SetFloatingBounds(List<Dictionary<string, RectangleF>> value)
	{
		floatingBounds = value;
	}

	internal void SetPageCount(int value)
	{
		pageCount = value;
	}

	internal void SetPages(List<PageLayoutCalculator> value)
	{
		pages = value;
	}
}
