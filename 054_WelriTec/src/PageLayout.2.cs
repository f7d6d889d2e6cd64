/*
 * Holds a document's layout result: page count, page sizes, a thumbnail, column count, options,
 * and lists of dictionaries keyed by string that map to entries or rectangles. The properties only
 * store and return values, so nothing keeps the count in step with the array or list lengths.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PageLayout
{
	private int pageCount;

	private SizeF[] pageSizes;

	private Image thumbnail;

	/// <summary>
	/// Each list element is one dictionary from a string key to its LayoutEntry.
	/// </summary>
	private List<Dictionary<string, LayoutEntry>> pageEntries;

	private List<Dictionary<string, RectangleF>> pageBounds;

	private int columnCount;

	private PageLayoutOptions options;

	public int PageCount2
	{
		get
		{
			return pageCount;
		}
		set
		{
			pageCount = value;
		}
	}

	public SizeF[] PageSizes2
	{
		get
		{
			return pageSizes;
		}
		set
		{
			pageSizes = value;
		}
	}

	public Image Thumbnail
	{
		get
		{
			return thumbnail;
		}
		set
		{
			thumbnail = value;
		}
	}

	public List<Dictionary<string, LayoutEntry>> PageEntries2
	{
		get
		{
			return pageEntries;
		}
		set
		{
			pageEntries = value;
		}
	}

	public List<Dictionary<string, RectangleF>> PageBounds2
	{
		get
		{
			return pageBounds;
		}
		set
		{
			pageBounds = value;
		}
	}

	public int ColumnCount2
	{
		get
		{
			return columnCount;
		}
		set
		{
			columnCount = value;
		}
	}

	public PageLayoutOptions Options2
	{
		get
		{
			return options;
		}
		set
		{
			options = value;
		}
	}
}
