/*
 * Plain data holder for one page's layout results: sizes, thumbnail, per-layer keyed entries,
 * keyed rectangles, column count and options, with no behavior.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PageLayout
{
	public int PageNumber { get; set; }

	public SizeF[] PageSizes { get; set; }

	public Image Thumbnail { get; set; }

	public List<Dictionary<string, BookmarkEntry>> Layers { get; set; }

	public List<Dictionary<string, RectangleF>> RegionBounds { get; set; }

	public int ColumnCount { get; set; }

	public ListItemCollection Options { get; set; }
}
