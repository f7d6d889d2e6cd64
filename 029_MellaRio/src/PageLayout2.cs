/*
 * Holds the layout data for one page as plain get/set properties with no logic: an index and
 * offset, an array of page sizes, an image, two lists of string-keyed dictionaries (text regions
 * and rectangles) and a list of renderers. Every getter returns the stored reference, so a caller
 * who edits a returned list or array changes this object's state.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

internal class PageLayout2
{
	private int pageIndex;

	private SizeF[] pageSizes;

	private Image pageImage;

	/// <summary>
	/// Nothing here ties these entries to those of PageBounds or PageItems by position, so any
	/// pairing between them is left to callers.
	/// </summary>
	private List<Dictionary<string, TextRegion>> pageTextBlocks;

	private List<Dictionary<string, RectangleF>> pageBounds;

	private int pageOffset;

	private List<ImageRenderer> pageItems;

	public int PageIndex
	{
		get
		{
			return this.pageIndex;
		}
		set
		{
			this.pageIndex = value;
		}
	}

	public SizeF[] PageSizes
	{
		get
		{
			return this.pageSizes;
		}
		set
		{
			this.pageSizes = value;
		}
	}

	public Image PageImage
	{
		get
		{
			return this.pageImage;
		}
		set
		{
			this.pageImage = value;
		}
	}

	public List<Dictionary<string, TextRegion>> PageTextBlocks
	{
		get
		{
			return this.pageTextBlocks;
		}
		set
		{
			this.pageTextBlocks = value;
		}
	}

	public List<Dictionary<string, RectangleF>> PageBounds
	{
		get
		{
			return this.pageBounds;
		}
		set
		{
			this.pageBounds = value;
		}
	}

	public int PageOffset
	{
		get
		{
			return this.pageOffset;
		}
		set
		{
			this.pageOffset = value;
		}
	}

	public List<ImageRenderer> PageItems
	{
		get
		{
			return this.pageItems;
		}
		set
		{
			this.pageItems = value;
		}
	}
}
