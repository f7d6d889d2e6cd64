// State of the renderer spr᪼ its halves read and no half declares (WT39 S21), in the shape of its twins spr᪺ (__.cs pageBookmarkNames, isEmptyPage, IsRetrieveLineCount, FontDictionary) and ParagraphLayouter (ParagraphLayouter.cs BookmarkRectangles, IsDirty(), IsSuspended(), FormatedFontCollection()).
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class spr᪼
{
	// The link targets drawn on the page with their bounds (spr_.8.cs; twins spr᪺ PageBookmarkNames, ParagraphLayouter GetBookmarkRectangles()).
	private List<Dictionary<string, RectangleF>> ᜠ = new List<Dictionary<string, RectangleF>>();

	// Flags no constructor sets, as in both twins (spr᪺ isEmptyPage/IsRetrieveLineCount, ParagraphLayouter Dirty/Suspended).
	private bool isEmptyPage;

	private bool isRetrieveLineCount;

	internal bool cax()
	{
		return isEmptyPage;
	}

	internal bool cay()
	{
		return isRetrieveLineCount;
	}

	// The fonts made so far by name, size and style (DrawContext.cs ResolveFont), per thread as the twins' caches.
	[ThreadStatic]
	private static Dictionary<string, Font> fontCache;

	private Dictionary<string, Font> ᜅ()
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<string, Font>();
		}
		return fontCache;
	}

	// The bookmark and TOC links found on the page, one dictionary per link (spr_.8.cs; twins spr᪺ BookmarkCoordinatesList, ParagraphLayouter GetStyleStack()).
	private List<Dictionary<string, LayoutEntry>> linkEntries = new List<Dictionary<string, LayoutEntry>>();

	internal List<Dictionary<string, LayoutEntry>> ᜈ()
	{
		if (linkEntries == null)
		{
			linkEntries = new List<Dictionary<string, LayoutEntry>>();
		}
		return linkEntries;
	}
}
