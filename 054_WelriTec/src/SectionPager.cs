/*
 * Holds the layout of one page of a section and paints it. The constructor captures the section's
 * page setup, headers and footers and the document background. Layout code then fills PageParts
 * (index 0 read as header, 1 as footer, 2 onward as body), columns, fields, floating items and
 * shape regions, and asks for margins, header and footer areas and column rectangles. Text layout
 * calls GetWrapOffset, which searches the shape regions through GetIntersectingRegion. Paint draws
 * background, watermark, page parts, floating items and borders in a fixed order, and Dispose
 * releases everything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Linq;

/// <summary>
/// One instance per laid-out page; most lists are created lazily by their property getters, so
/// callers reading through properties never see null.
/// </summary>
internal class SectionPager : System.IDisposable
{
	/// <summary>
	/// Laid-out blocks of the page by position: GetHeaderBottom reads index 0, GetFooterHeight
	/// reads index 1, and Paint treats index 2 as the start of the body.
	/// </summary>
	private LayoutLineList m_pageParts;
	/// <summary>
	/// Page setup captured at construction; unlike CurrentPageSetup it does not follow m_section
	/// when the four-argument GetColumnBounds switches sections.
	/// </summary>
	private WelriTec.PageSetup m_pageSetup;
	private WelriTec.HeadersFooters m_headersFooters;
	/// <summary>
	/// Section being paged; the four-argument GetColumnBounds can replace it, and Dispose sets it
	/// to null.
	/// </summary>
	private WelriTec.Interface.ISection m_section;
	private int m_pageIndex;
	/// <summary>
	/// Document background image, disposed by Dispose.
	/// </summary>
	private Image m_backgroundImage;
	private Color m_backgroundColor = Color.Empty;
	/// <summary>
	/// Fields placed on this page; UpdatePageCount rewrites the NumPages ones among them.
	/// </summary>
	private List<WelriTec.Interface.IField> m_fields;
	private List<LayoutBlock> m_columns;
	private LayoutLineList m_footnoteLines;
	private LayoutLineList m_endnoteLines;
	/// <summary>
	/// Each of the three floating-item lists is painted in two passes, behind text and in front of
	/// text, at different points of Paint.
	/// </summary>
	private List<FloatingItemGroup> m_floatingItems;
	private List<FloatingItemGroup> m_headerFooterFloatingItems;
	private List<FloatingItemGroup> m_anchoredFloatingItems;
	/// <summary>
	/// Clip regions of shapes that text can wrap around; every query sorts this list in place
	/// first.
	/// </summary>
	private List<ShapeRegion> m_shapeRegions;
	private bool m_isLaidOut;
	private float m_usedHeight;

	/// <summary>
	/// Created on first access; GetHeaderBottom and GetFooterHeight read the field directly, so
	/// they assume this getter has already run.
	/// </summary>
	public LayoutLineList PageParts
	{
		get
		{
			if (m_pageParts == null)
				m_pageParts = new LayoutLineList();
			return m_pageParts;
		}
	}

	internal LayoutLineList FootnoteLines
	{
		get
		{
			if (m_footnoteLines == null)
				m_footnoteLines = new LayoutLineList();
			return m_footnoteLines;
		}
	}

	internal LayoutLineList EndnoteLines
	{
		get
		{
			if (m_endnoteLines == null)
				m_endnoteLines = new LayoutLineList();
			return m_endnoteLines;
		}
	}

	internal bool IsLaidOut
	{
		get
		{
			return m_isLaidOut;
		}
		set
		{
			m_isLaidOut = value;
		}
	}

	internal float UsedHeight
	{
		get
		{
			return m_usedHeight;
		}

		set
		{
			m_usedHeight = value;
		}
	}

	internal List<WelriTec.Interface.IField> Fields
	{
		get
		{
			if (m_fields == null)
				m_fields = new List<WelriTec.Interface.IField>();
			return m_fields;
		}
	}

	internal List<LayoutBlock> Columns
	{
		get
		{
			if (m_columns == null)
				m_columns = new List<LayoutBlock>();
			return m_columns;
		}
	}

	internal List<ShapeRegion> ShapeRegions
	{
		get
		{
			if (m_shapeRegions == null)
				m_shapeRegions = new List<ShapeRegion>();
			return m_shapeRegions;
		}

		set
		{
			m_shapeRegions = value;
		}
	}

	internal List<FloatingItemGroup> FloatingItems
	{
		get
		{
			if (m_floatingItems == null)
				m_floatingItems = new List<FloatingItemGroup>();
			return m_floatingItems;
		}
	}

	internal List<FloatingItemGroup> HeaderFooterFloatingItems
	{
		get
		{
			if (m_headerFooterFloatingItems == null)
				m_headerFooterFloatingItems = new List<FloatingItemGroup>();
			return m_headerFooterFloatingItems;
		}
	}

	internal List<FloatingItemGroup> AnchoredFloatingItems
	{
		get
		{
			if (m_anchoredFloatingItems == null)
				m_anchoredFloatingItems = new List<FloatingItemGroup>();
			return m_anchoredFloatingItems;
		}
	}

	public WelriTec.PageSetup PageSetup
	{
		get
		{
			return m_pageSetup;
		}
	}

	/// <summary>
	/// Follows m_section, which the four-argument GetColumnBounds may advance to a later section;
	/// it falls back to the captured setup only when m_section is null, as after Dispose.
	/// </summary>
	internal WelriTec.PageSetup CurrentPageSetup
	{
		get
		{
			if (m_section != null)
				return m_section.PageSetup;
			return PageSetup;
		}
	}

	public int PageIndex
	{
		get
		{
			return m_pageIndex;
		}
		set
		{
			m_pageIndex = value;
		}
	}

	/// <summary>
	/// On odd page indexes with the document's MirrorMargins option the sides swap, so page index 1
	/// takes the setup's right margin; a margin of exactly -0.05f yields 0. Gives the same result
	/// as ResolveLeftMargin.
	/// </summary>
	public float LeftMargin
	{
		get
		{
			WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
			float point = 0f;
			if (PageIndex % 2 == 1 && m_section.Document.DOP.MirrorMargins)
			{
				if (margins.Right == -0.05f)
				{
					point = 0f;
				}
				else
				{
					point = margins.Right;
				}
			}
			else
			{
				if (margins.Left == -0.05f)
				{
					point = 0f;
				}
				else
					point = margins.Left;
			}

			return point;
		}
	}

	/// <summary>
	/// Mirror image of LeftMargin: odd page indexes with MirrorMargins take the setup's left
	/// margin, and -0.05f yields 0.
	/// </summary>
	public float RightMargin
	{
		get
		{
			WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
			float value = 0f;
			if (PageIndex % 2 == 1 && m_section.Document.DOP.MirrorMargins)
			{
				if (margins.Left == -0.05f)
				{
					value = 0f;
				}
				else
				{
					value = margins.Left;
				}
			}
			else
			{
				if (margins.Right == -0.05f)
				{
					value = 0f;
				}
				else
					value = margins.Right;
			}

			return value;
		}
	}

	/// <summary>
	/// Captures the section's page setup, headers and footers and the document background color and
	/// image; the image is disposed later by Dispose.
	/// </summary>
	public SectionPager(WelriTec.Interface.ISection section, int index)
	{
		m_section = section;
		m_pageSetup = section.PageSetup;
		m_headersFooters = section.HeadersFooters;
		m_pageIndex = index;
		WelriTec.Interface.IDocument doc = section.Document;
		m_backgroundImage = doc.Background.Image;
		m_backgroundColor = doc.Background.Color;
	}

	/// <summary>
	/// Clears and drops each collection, disposes the background image, floating items and shape
	/// regions; afterwards m_section is null, so margin properties and column methods that use it
	/// must not be called.
	/// </summary>
	public void Dispose()
	{
		m_headersFooters = null;
		m_section = null;
		m_pageIndex = 0;
		m_backgroundColor = Color.Empty;
		if (m_pageParts != null)
		{
			m_pageParts.Clear();
			m_pageParts = null;
		}

		if (m_footnoteLines != null)
		{
			m_footnoteLines.Clear();
			m_footnoteLines = null;
		}

		if (m_endnoteLines != null)
		{
			m_endnoteLines.Clear();
			m_endnoteLines = null;
		}

		m_pageSetup = null;

		if (m_backgroundImage != null)
		{
			m_backgroundImage.Dispose();
			m_backgroundImage = null;
		}

		if (m_fields != null)
		{
			m_fields.Clear();
			m_fields = null;
		}

		if (m_columns != null)
		{
			m_columns.Clear();
			m_columns = null;
		}

		// The property getters create empty lists when none exist, so DisposeItems always receives
		// a list here.
		DisposeItems(FloatingItems);
		DisposeItems(HeaderFooterFloatingItems);
		DisposeItems(AnchoredFloatingItems);
		DisposeShapeRegions();
	}

	/// <summary>
	/// Disposes each group and then empties the list; a null or empty list is left untouched.
	/// </summary>
	private void DisposeItems(List<FloatingItemGroup> items)
	{
		if (items != null)
		{
			if (items.Count > 0)
			{
				using (List<FloatingItemGroup>.Enumerator enumerator = items.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						FloatingItemGroup current = enumerator.Current;
						current.Dispose();
					}
				}
				items.Clear();
			}
		}
	}

	/// <summary>
	/// Disposes each region and drops the list; the ShapeRegions getter creates a fresh one on next
	/// use.
	/// </summary>
	private void DisposeShapeRegions()
	{
		if (m_shapeRegions != null)
		{
			if (m_shapeRegions.Count > 0)
			{
				using (List<ShapeRegion>.Enumerator enumerator = m_shapeRegions.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ShapeRegion region = enumerator.Current;
						region.Dispose();
					}
				}
				m_shapeRegions.Clear();
			}
		}

		m_shapeRegions = null;
	}

	/// <summary>
	/// PageBordersApplyType picks the pages: AllPages always, FirstPage only at index 0,
	/// AllExceptFirstPage above 0, any other value none. With header and footer parts both present
	/// the borders use their bounds; with a single part, section borders are drawn around it.
	/// </summary>
	private void DrawPageBorders(SectionPager page, FontResolver painter)
	{
		bool isFirstPageBorderExists = false;
		WelriTec.PageBordersApplyType pageBordersApplyType = page.PageSetup.PageBordersApplyType;
		switch (pageBordersApplyType)
		{
			case WelriTec.PageBordersApplyType.AllPages:
				isFirstPageBorderExists = true;
				break;
			case WelriTec.PageBordersApplyType.FirstPage:
				if (page.PageIndex == 0)
				{
					isFirstPageBorderExists = true;
				}

				break;
			case WelriTec.PageBordersApplyType.AllExceptFirstPage:
				if (page.PageIndex > 0)
				{
					isFirstPageBorderExists = true;
				}

				break;
		}

		if (!isFirstPageBorderExists || page.PageParts.Count == 0)
		{
			return;
		}

		if (page.PageParts.Count > 1)
		{
			painter.DrawPageBorders(((object)m_section as WelriTec.Section).PageSetup, page.PageParts[0].Bounds, page.PageParts[1].Bounds);
		}
		else
		{
			painter.DrawSectionBorders((object)m_section as WelriTec.Section, page.PageParts[0].Bounds);
		}
	}

	/// <summary>
	/// Replaces the list with a new empty one; the regions held before are not disposed here.
	/// </summary>
	internal void ResetShapeRegions()
	{
		m_shapeRegions = new List<ShapeRegion>();
	}

	/// <summary>
	/// A region already in the list, by List.Contains equality, is not added again.
	/// </summary>
	internal void AddShapeRegion(ShapeRegion region)
	{
		if (!ShapeRegions.Contains(region))
		{
			ShapeRegions.Add(region);
		}
	}

	internal void AddHeaderFooterFloatingItem(FloatingItemGroup item)
	{
		if (!HeaderFooterFloatingItems.Contains(item))
		{
			HeaderFooterFloatingItems.Add(item);
		}
	}

	/// <summary>
	/// Removes only the first group whose Block is the same instance as block; it returns right
	/// after RemoveAt, so the cached count is never used on the shrunk list.
	/// </summary>
	internal void RemoveHeaderFooterFloatingItem(LayoutBlock block)
	{
		int count = HeaderFooterFloatingItems.Count;
		for (int i = 0; i < count; i++)
		{
			FloatingItemGroup item = HeaderFooterFloatingItems[i];
			if ((object)item.Block == (object)block)
			{
				HeaderFooterFloatingItems.RemoveAt(i);
				return;
			}
		}
	}

	internal void AddFloatingItem(FloatingItemGroup item)
	{
		if (!FloatingItems.Contains(item))
		{
			FloatingItems.Add(item);
		}
	}

	internal void RemoveFloatingItem(LayoutBlock block)
	{
		int count = FloatingItems.Count;
		for (int i = 0; i < count; i++)
		{
			FloatingItemGroup item = FloatingItems[i];
			if ((object)item.Block == (object)block)
			{
				FloatingItems.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Same duplicate check and target list as AddHeaderFooterFloatingItem.
	/// </summary>
	internal void RegisterHeaderFooterFloatingItem(FloatingItemGroup item)
	{
		if (!HeaderFooterFloatingItems.Contains(item))
		{
			HeaderFooterFloatingItems.Add(item);
		}
	}

	/// <summary>
	/// Bottom edge of part 0, or 0 when there are no parts.
	/// </summary>
	internal float GetHeaderBottom()
	{
		if (m_pageParts.Count == 0)
		{
			return 0f;
		}
		return m_pageParts[0].Bounds.Bottom;
	}

	/// <summary>
	/// Distance from the top of part 1 to the page bottom: page height 792 and part 1 top 740 give
	/// 52. With fewer than two parts the result is 0.
	/// </summary>
	internal float GetFooterHeight()
	{
		if (m_pageParts.Count <= 1)
		{
			return 0f;
		}
		RectangleF footer = m_pageParts[1].Bounds;
		return m_pageSetup.PageSize.Height - footer.Top;
	}

	/// <summary>
	/// Returns the first region, in sorted order, whose clip still overlaps bounds after
	/// intersecting with it. An empty ShapeRegion comes back when there is no part 1 or no regions,
	/// when item sits in a text-box table wrapped behind or in front of text, or when nothing
	/// matches. Items in frames never match, and items in table cells match only regions that are
	/// active and not visible.
	/// </summary>
	internal ShapeRegion GetIntersectingRegion(RectangleF bounds, LayoutItem item)
	{
		if (PageParts.Count <= 1)
		{
			return new ShapeRegion();
		}

		ShapeRegion result = new ShapeRegion();
		if (ShapeRegions.Count <= 0)
		{
			return result;
		}

		// Sorting in place changes the order every caller sees, and the first match in that order
		// wins.
		ShapeRegions.Sort();
		bool inCell = false;
		bool inFrame = false;
		WelriTec.Table table = null;
		// Text ranges and segments (through their source range) report both cell and frame
		// membership; paragraphs, tables and other paragraph items report frame membership only.
		if ((object)item is WelriTec.Fields.TextRange)
		{
			inCell = IsInTableCell((object)item as WelriTec.Fields.TextRange, ref table);
			inFrame = IsInFrame((object)item as WelriTec.Fields.TextRange);
		}
		else if ((object)item is TextSegment)
		{
			TextSegment segment = (object)item as TextSegment;
			inCell = IsInTableCell((object)segment.GetSourceItem() as WelriTec.Fields.TextRange, ref table);
			inFrame = IsInFrame((object)segment.GetSourceItem() as WelriTec.Fields.TextRange);
		}
		else if ((object)item is WelriTec.Documents.Paragraph)
		{
			inFrame = IsFrameParagraph((object)item as WelriTec.Documents.Paragraph);
		}
		else if ((object)item is WelriTec.Table)
		{
			inFrame = IsFrameTable((object)item as WelriTec.Table);
		}
		else if ((object)item is WelriTec.Fields.ParagraphBase)
		{
			inFrame = IsFrameItem((object)item as WelriTec.Fields.ParagraphBase);
		}

		// A paragraph inside a cell finds its table three owners up, the same path the helper
		// methods use.
		if ((object)item is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph paragraph = (object)item as WelriTec.Documents.Paragraph;
			if (paragraph.IsInCell)
			{
				table = (object)paragraph.Owner.Owner.Owner as WelriTec.Table;
			}
		}

		if (table != null && table.IsTextBox)
		{
			WelriTec.Documents.TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
			if (wrapping == WelriTec.Documents.TextWrappingStyle.Behind || wrapping == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
			{
				return result;
			}
		}

		foreach (ShapeRegion region in ShapeRegions)
		{
			// Intersect runs on a clone so the stored clip is unchanged; the using block disposes
			// the clone.
			using (Region clipped = region.GetClipRegion().Clone())
			{
				clipped.Intersect(bounds);
				if (!clipped.IsVisible(bounds))
				{
					continue;
				}

				if (!inFrame && (!inCell || (region.GetIsActive() && !region.GetIsVisible())))
				{
					result = region;
					// This changes the stored region itself: its rectangles now hold only the
					// overlap with bounds.
					result.SetRectangles(clipped.GetRegionScans(new Matrix()));
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// True when any region's clip overlaps bounds and its active flag equals isActive; sorts the
	/// list in place like GetIntersectingRegion.
	/// </summary>
	internal bool HasVisibleRegion(RectangleF bounds, bool isActive)
	{
		bool found = false;
		if (ShapeRegions.Count > 0)
		{
			ShapeRegions.Sort();
			foreach (ShapeRegion region in ShapeRegions)
			{
				using (Region clipped = region.GetClipRegion().Clone())
				{
					clipped.Intersect(bounds);
					if (region.GetClipRegion().IsVisible(bounds) && region.GetIsActive() == isActive)
					{
						found = true;
						break;
					}
				}
			}
		}

		return found;
	}

	/// <summary>
	/// Same search without the active-flag test.
	/// </summary>
	internal bool HasVisibleRegion(RectangleF bounds)
	{
		bool found = false;
		if (ShapeRegions.Count > 0)
		{
			ShapeRegions.Sort();
			foreach (ShapeRegion region in ShapeRegions)
			{
				using (Region clipped = region.GetClipRegion().Clone())
				{
					clipped.Intersect(bounds);
					if (region.GetClipRegion().IsVisible(bounds))
					{
						found = true;
						break;
					}
				}
			}
		}

		return found;
	}

	/// <summary>
	/// Returns the region with the largest bottom edge, keeping the earlier one on ties; the list
	/// must not be empty, since regions[0] is read first.
	/// </summary>
	private ShapeRegion GetLowestRegion(List<ShapeRegion> regions)
	{
		ShapeRegion lowest = regions[0];
		for (int i = 1; i < regions.Count; i++)
		{
			if (lowest.GetBounds().Bottom < regions[i].GetBounds().Bottom)
			{
				lowest = regions[i];
			}
		}

		return lowest;
	}

	/// <summary>
	/// Tries three owner paths in turn (Owner when it is a paragraph, then OwnerParagraph, then
	/// OwnerEmptyParagraph) and answers from the first one present. When that paragraph is in a
	/// cell, table is set to the object three owners up cast as Table; otherwise table keeps its
	/// incoming value.
	/// </summary>
	private bool IsInTableCell(WelriTec.Fields.TextRange range, ref WelriTec.Table table)
	{
		bool inCell = false;
		if (range.Owner != null && (object)range.Owner is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph owner = (object)range.Owner as WelriTec.Documents.Paragraph;
			inCell = owner.IsInCell;
			if (inCell)
			{
				table = (object)owner.Owner.Owner.Owner as WelriTec.Table;
			}
			return inCell;
		}

		if (range.OwnerParagraph != null)
		{
			inCell = range.OwnerParagraph.IsInCell;
			if (inCell)
			{
				table = (object)range.OwnerParagraph.Owner.Owner.Owner as WelriTec.Table;
			}
			return inCell;
		}

		if (range.OwnerEmptyParagraph != null)
		{
			inCell = range.OwnerEmptyParagraph.IsInCell;
			if (inCell)
			{
				table = (object)range.OwnerEmptyParagraph.Owner.Owner.Owner as WelriTec.Table;
			}
			return inCell;
		}

		return false;
	}

	/// <summary>
	/// Uses the same three owner paths: a paragraph in a cell reports its table's IsFrame, any
	/// other paragraph its own format's IsFrame, and no owner paragraph gives false.
	/// </summary>
	private bool IsInFrame(WelriTec.Fields.TextRange range)
	{
		if (range.Owner != null && (object)range.Owner is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph owner = (object)range.Owner as WelriTec.Documents.Paragraph;
			if (owner.IsInCell)
			{
				return ((object)range.Owner.Owner.Owner.Owner as WelriTec.Table).IsFrame;
			}
			return owner.Format.IsFrame;
		}

		if (range.OwnerParagraph != null)
		{
			if (range.OwnerParagraph.IsInCell)
			{
				return ((object)range.OwnerParagraph.Owner.Owner.Owner as WelriTec.Table).IsFrame;
			}
			return range.OwnerParagraph.Format.IsFrame;
		}

		if (range.OwnerEmptyParagraph != null)
		{
			if (range.OwnerEmptyParagraph.IsInCell)
			{
				return ((object)range.OwnerEmptyParagraph.Owner.Owner.Owner as WelriTec.Table).IsFrame;
			}
			return range.OwnerEmptyParagraph.Format.IsFrame;
		}

		return false;
	}

	/// <summary>
	/// Null gives false; the paragraph's own frame format is checked first, then the IsFrame of the
	/// containing table when it is in a cell.
	/// </summary>
	private bool IsFrameParagraph(WelriTec.Documents.Paragraph paragraph)
	{
		if (paragraph == null)
		{
			return false;
		}

		if (paragraph.Format.IsFrame)
		{
			return true;
		}

		if (!paragraph.IsInCell)
		{
			return false;
		}

		return ((object)paragraph.Owner.Owner.Owner as WelriTec.Table).IsFrame;
	}

	/// <summary>
	/// Same rule as IsFrameParagraph, applied to the item's OwnerParagraph.
	/// </summary>
	private bool IsFrameItem(WelriTec.Fields.ParagraphBase item)
	{
		if (item.OwnerParagraph == null)
		{
			return false;
		}

		if (item.OwnerParagraph.Format.IsFrame)
		{
			return true;
		}

		if (!item.OwnerParagraph.IsInCell)
		{
			return false;
		}

		return ((object)item.OwnerParagraph.Owner.Owner.Owner as WelriTec.Table).IsFrame;
	}

	private bool IsFrameTable(WelriTec.Table table)
	{
		return table != null && table.IsFrame;
	}

	/// <summary>
	/// Replaces location.Y with layoutInfo's top when layoutInfo is given, keeping X, then defers
	/// to the main overload; location is a struct, so the caller's value is unchanged.
	/// </summary>
	internal float GetWrapOffset(WelriTec.Documents.Paragraph paragraph, ParagraphLayoutInfo layoutInfo, PointF location, FontResolver painter, WelriTec.Formatting.TextBoxFormat textBoxFormat)
	{
		if (layoutInfo != null)
		{
			location.Y = layoutInfo.GetTop();
		}

		return GetWrapOffset(paragraph, location, painter);
	}

	internal float GetWrapOffset(WelriTec.Documents.Paragraph paragraph, PointF location, FontResolver painter)
	{
		bool isWrapped = false;
		return GetWrapOffset(paragraph, location, painter, ref isWrapped);
	}

	internal float GetWrapOffset(WelriTec.Documents.Paragraph paragraph, PointF location, FontResolver painter, ref bool isWrapped)
	{
		return GetWrapOffset(paragraph, location, painter, ref isWrapped, (WelriTec.DocumentObject)null);
	}

	/// <summary>
	/// Probes a rectangle at location sized to the first word of the paragraph's first text range
	/// and looks for an overlapping shape region. Only Square, Through and Tight wrapping push
	/// text. The offset becomes the region's right edge when location.X lies within the region
	/// horizontally and that edge still leaves room for the word. Returns 0 while the painter
	/// reports IsRunning.
	/// </summary>
	internal float GetWrapOffset(WelriTec.Documents.Paragraph paragraph, PointF location, FontResolver painter, ref bool isWrapped, WelriTec.DocumentObject current)
	{
		if (painter.IsRunning)
		{
			return 0f;
		}

		float offset = 0f;
		// A paragraph with no text range gets a temporary range in its break character format, so
		// the probe still has a font to measure with.
		WelriTec.Fields.TextRange range = paragraph.GetFirstTextRange();
		if (range == null)
		{
			range = new WelriTec.Fields.TextRange(paragraph.Document);
			range.ApplyCharacterFormat(paragraph.BreakCharacterFormat);
		}

		string text = range.Text;
		// Only the first space-separated word sizes the probe: "  Hello world" gives "Hello", and
		// empty entries from repeated spaces are dropped.
		string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 0)
		{
			text = words[0];
		}
		else
		{
			text = Spire.CompoundFile.Doc.ClipboardData.b("", 0);
		}

		text = text.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
		SizeF size = painter.MeasureText(text, painter.GetAsciiFont(range.CharacterFormat), (StringFormat)null);
		RectangleF probe = new RectangleF(location, size);
		ShapeRegion region = GetIntersectingRegion(probe, (LayoutItem)range);
		if (region.GetBounds().IsEmpty)
		{
			return offset;
		}

		WelriTec.Documents.TextWrappingStyle wrapping = region.GetStyle().GetWrappingStyle();
		if (wrapping != WelriTec.Documents.TextWrappingStyle.Square
			&& wrapping != WelriTec.Documents.TextWrappingStyle.Through
			&& wrapping != WelriTec.Documents.TextWrappingStyle.Tight)
		{
			return offset;
		}

		WelriTec.Section section = paragraph.GetOwnerSection();
		// Rightmost start that still fits the word: left margin 72, client width 468 and word
		// width 40 give 500, so a region ending at 520 does not move the text.
		float limit = section.PageSetup.Margins.Left + section.PageSetup.ClientWidth - size.Width;
		if (location.X >= region.GetBounds().X && location.X < region.GetBounds().Right && region.GetBounds().Right < limit)
		{
			offset = region.GetBounds().Right;
		}

		// When the wrapping shape is itself an item of this paragraph, isWrapped is set. If
		// current is given and the shape comes later in the item list than current, the offset
		// goes back to 0.
		if (region.GetFill() != null
			&& (object)region.GetFill() is WelriTec.Fields.ParagraphBase
			&& paragraph.Items.Contains((WelriTec.DocumentObject)(object)region.GetFill()))
		{
			isWrapped = true;
			if (current != null
				&& paragraph.Items.InnerList.IndexOf((object)region.GetFill()) > paragraph.Items.InnerList.IndexOf((object)current))
			{
				offset = 0f;
			}
		}

		return offset;
	}

	/// <summary>
	/// Order: background image, background color, watermark, behind-text FloatingItems, then each
	/// page part. Right after part 1 it paints the behind-text anchored and header/footer items,
	/// the front FloatingItems, and the borders unless IsFrontPageBorder is set, so parts from
	/// index 2 on are painted over them. Front anchored and header/footer items follow all parts,
	/// and front borders come last.
	/// </summary>
	public void Paint(FontResolver painter)
	{
		if (m_backgroundImage != null)
		{
			painter.DrawPageBackground(m_backgroundImage, PageSetup);
		}

		// The color fill uses the page size truncated to whole units.
		painter.FillBackground(m_backgroundColor, (int)PageSetup.PageSize.Width, (int)PageSetup.PageSize.Height);
		if (PageParts.Count > 2)
		{
			RectangleF body = PageParts[2].Bounds;
			// Needs at least three parts; it spans the client width from the body top down to the
			// top of part 1.
			painter.DrawWatermark(m_section.Document.Watermark, new RectangleF(body.X, body.Y, PageSetup.ClientWidth, PageParts[1].Bounds.Y - body.Y));
		}

		DrawFloatingItems(FloatingItems, painter, true);
		for (int i = 0; i < PageParts.Count; i++)
		{
			PageParts[i].Paint(painter);
			if (i == 1)
			{
				DrawFloatingItems(AnchoredFloatingItems, painter, true);
				DrawFloatingItems(HeaderFooterFloatingItems, painter, true);
				DrawFloatingItems(FloatingItems, painter, false);
				if (!PageSetup.IsFrontPageBorder)
				{
					DrawPageBorders(this, painter);
				}
			}
		}

		DrawFloatingItems(AnchoredFloatingItems, painter, false);
		DrawFloatingItems(HeaderFooterFloatingItems, painter, false);
		if (PageSetup.IsFrontPageBorder)
		{
			DrawPageBorders(this, painter);
		}
	}

	/// <summary>
	/// Sorts items in place and draws only those whose IsBehindText equals behindText, so each list
	/// needs two calls. A group with an image is rendered as a picture, one with shape info as a
	/// shape object, and otherwise its block paints itself.
	/// </summary>
	internal void DrawFloatingItems(List<FloatingItemGroup> items, FontResolver painter, bool behindText)
	{
		if (items.Count <= 0)
		{
			return;
		}

		items.Sort();
		int count = items.Count;
		for (int i = 0; i < count; i++)
		{
			FloatingItemGroup item = items[i];
			if (item.IsBehindText != behindText)
			{
				continue;
			}

			if (item.Picture != null && item.Picture.HasImage)
			{
				painter.RenderPicture(item.Picture, item.Block, item.IsInline);
			}
			else if (item.Picture != null && item.Picture.ShapeInfo != null)
			{
				painter.PaintObject(item.Picture.ShapeInfo, item.Block);
			}
			else if (item.Block != null)
			{
				// A block owned by a table is painted with IsBreakable cleared and the canvas
				// clipped to ClipBounds when that is set; afterwards IsBreakable is set back to
				// true and the clip is reset.
				if ((object)item.Block.Owner is WelriTec.Table)
				{
					item.Block.IsBreakable = false;
					RectangleF? clip = item.Block.ClipBounds;
					if (clip.HasValue)
					{
						painter.Canvas.SetClip(item.Block.ClipBounds.Value, CombineMode.Intersect);
					}

					item.Block.Paint(painter);
					item.Block.IsBreakable = true;
					RectangleF? restored = item.Block.ClipBounds;
					if (restored.HasValue)
					{
						painter.Canvas.ResetClip();
					}
				}
				else
				{
					item.Block.Paint(painter);
				}
			}
		}
	}

	/// <summary>
	/// Same choice of drawing as the list overload, but in key order, without sorting and without
	/// the table clip handling.
	/// </summary>
	internal void DrawFloatingItems(SortedList<int, FloatingItemGroup> items, FontResolver painter, bool behindText)
	{
		if (items.Count <= 0)
		{
			return;
		}

		foreach (KeyValuePair<int, FloatingItemGroup> pair in items)
		{
			FloatingItemGroup item = pair.Value;
			if (item.IsBehindText != behindText)
			{
				continue;
			}

			if (item.Picture != null && item.Picture.HasImage)
			{
				painter.RenderPicture(item.Picture, item.Block, item.IsInline);
			}
			else if (item.Picture != null && item.Picture.ShapeInfo != null)
			{
				painter.PaintObject(item.Picture.ShapeInfo, item.Block);
			}
			else if (item.Block != null)
			{
				item.Block.Paint(painter);
			}
		}
	}

	/// <summary>
	/// Writes pageCount as text into each unlocked NumPages field on this page, skipping null
	/// entries and other field types. When the field is followed by a field mark of type 0 and then
	/// a text range, that range gets the number; otherwise the field itself is cast to a text range
	/// and gets it.
	/// </summary>
	public void UpdatePageCount(int pageCount)
	{
		for (int i = 0; i < Fields.Count; i++)
		{
			WelriTec.Interface.IField field = Fields[i];
			if (field == null || field.Type != WelriTec.FieldType.FieldNumPages)
			{
				continue;
			}

			if (((object)field as WelriTec.Fields.Field).IsLocked)
			{
				continue;
			}

			if (field.NextSibling != null
				&& (object)field.NextSibling is WelriTec.Fields.FieldMark
				&& ((object)field.NextSibling as WelriTec.Fields.FieldMark).Type == 0
				&& (object)field.NextSibling.NextSibling is WelriTec.Fields.TextRange)
			{
				((object)field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text = pageCount.ToString();
			}
			else
			{
				((object)field as WelriTec.Fields.TextRange).Text = pageCount.ToString();
			}
		}
	}

	/// <summary>
	/// Appends with no duplicate check.
	/// </summary>
	internal void AddColumn(LayoutBlock column)
	{
		if (m_columns == null)
		{
			m_columns = new List<LayoutBlock>();
		}

		Columns.Add(column);
	}

	/// <summary>
	/// Appends with no duplicate check; UpdatePageCount later scans this list.
	/// </summary>
	public void AddField(WelriTec.Interface.IField field)
	{
		if (m_fields == null)
		{
			m_fields = new List<WelriTec.Interface.IField>();
		}

		Fields.Add(field);
	}

	/// <summary>
	/// Maps exactly -0.05f to 0 and passes every other value through unchanged, negative ones
	/// included.
	/// </summary>
	private float ResolveMargin(float value)
	{
		return value == -0.05f ? 0f : value;
	}

	/// <summary>
	/// Swaps sides on odd page indexes under MirrorMargins, as LeftMargin does: with left 72, right
	/// 90 and MirrorMargins on, page index 1 gets 90.
	/// </summary>
	private float ResolveLeftMargin(WelriTec.Documents.MarginsF margins)
	{
		if (PageIndex % 2 == 1 && m_section.Document.DOP.MirrorMargins)
		{
			return ResolveMargin(margins.Right);
		}

		return ResolveMargin(margins.Left);
	}

	private float ResolveRightMargin(WelriTec.Documents.MarginsF margins)
	{
		if (PageIndex % 2 == 1 && m_section.Document.DOP.MirrorMargins)
		{
			return ResolveMargin(margins.Left);
		}

		return ResolveMargin(margins.Right);
	}

	/// <summary>
	/// The rectangle starts at the header distance from the top and spans the width between the
	/// resolved side margins; its height is the page height less the top and bottom margins. Page
	/// 612 by 792 with all margins 72 and distance 36 gives (72, 36, 468, 648). A -0.05f distance
	/// becomes 36 and is also written back into the setup.
	/// </summary>
	protected internal RectangleF GetHeaderArea()
	{
		WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
		float left = ResolveLeftMargin(margins);
		float right = ResolveRightMargin(margins);
		float top = ResolveMargin(m_pageSetup.Margins.Top);
		float bottom = ResolveMargin(m_pageSetup.Margins.Bottom);
		float distance = m_pageSetup.HeaderDistance == -0.05f ? 36f : m_pageSetup.HeaderDistance;
		SizeF pageSize = m_pageSetup.PageSize;
		if (m_pageSetup.HeaderDistance == -0.05f)
		{
			m_pageSetup.HeaderDistance = 36f;
		}

		return new RectangleF(left, distance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
	}

	/// <summary>
	/// Takes top and bottom margins and header distance from pageSetup, writing 36 back there,
	/// while side margins and page size come from the captured setup.
	/// </summary>
	protected internal RectangleF GetHeaderArea(WelriTec.PageSetup pageSetup)
	{
		WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
		float left = ResolveLeftMargin(margins);
		float right = ResolveRightMargin(margins);
		float top = ResolveMargin(pageSetup.Margins.Top);
		float bottom = ResolveMargin(pageSetup.Margins.Bottom);
		float distance = pageSetup.HeaderDistance == -0.05f ? 36f : pageSetup.HeaderDistance;
		SizeF pageSize = m_pageSetup.PageSize;
		if (pageSetup.HeaderDistance == -0.05f)
		{
			pageSetup.HeaderDistance = 36f;
		}

		return new RectangleF(left, distance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
	}

	/// <summary>
	/// Full page width from x 0 at the header distance, with the whole page height as its height;
	/// it writes back 36 the same way.
	/// </summary>
	protected internal RectangleF GetHeaderRegion()
	{
		float distance = m_pageSetup.HeaderDistance == -0.05f ? 36f : m_pageSetup.HeaderDistance;
		SizeF pageSize = m_pageSetup.PageSize;
		if (m_pageSetup.HeaderDistance == -0.05f)
		{
			m_pageSetup.HeaderDistance = 36f;
		}

		return new RectangleF(0f, distance, pageSize.Width, pageSize.Height);
	}

	/// <summary>
	/// The top edge sits the footer distance above the page bottom: height 792 and distance 36 give
	/// y 756. Width and height follow GetHeaderArea, and a -0.05f footer distance is replaced by 36
	/// in the setup.
	/// </summary>
	protected internal RectangleF GetFooterArea()
	{
		WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
		float left = ResolveLeftMargin(margins);
		float right = ResolveRightMargin(margins);
		float top = ResolveMargin(m_pageSetup.Margins.Top);
		float bottom = ResolveMargin(m_pageSetup.Margins.Bottom);
		float distance = m_pageSetup.FooterDistance == -0.05f ? 36f : m_pageSetup.FooterDistance;
		SizeF pageSize = m_pageSetup.PageSize;
		if (m_pageSetup.FooterDistance == -0.05f)
		{
			m_pageSetup.FooterDistance = 36f;
		}

		return new RectangleF(left, pageSize.Height - distance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
	}

	/// <summary>
	/// Margins and footer distance come from pageSetup, and the page size from the captured setup.
	/// </summary>
	protected internal RectangleF GetFooterArea(WelriTec.PageSetup pageSetup)
	{
		WelriTec.Documents.MarginsF margins = pageSetup.Margins;
		float left = ResolveLeftMargin(margins);
		float right = ResolveRightMargin(margins);
		float top = ResolveMargin(pageSetup.Margins.Top);
		float bottom = ResolveMargin(pageSetup.Margins.Bottom);
		float distance = pageSetup.FooterDistance == -0.05f ? 36f : pageSetup.FooterDistance;
		SizeF pageSize = m_pageSetup.PageSize;
		if (pageSetup.FooterDistance == -0.05f)
		{
			pageSetup.FooterDistance = 36f;
		}

		return new RectangleF(left, pageSize.Height - distance, pageSize.Width - (left + right), pageSize.Height - (top + bottom));
	}

	protected internal RectangleF GetFooterRegion()
	{
		float distance = m_pageSetup.FooterDistance == -0.05f ? 36f : m_pageSetup.FooterDistance;
		SizeF pageSize = m_pageSetup.PageSize;
		if (m_pageSetup.FooterDistance == -0.05f)
		{
			m_pageSetup.FooterDistance = 36f;
		}

		return new RectangleF(0f, pageSize.Height - distance, pageSize.Width, pageSize.Height);
	}

	/// <summary>
	/// Room the header takes from the page top. It is 0 when HeadersFooters reports IsEmpty, is not
	/// linked to the previous section, and the header distance is below the top margin. Otherwise a
	/// part 0 with height gives distance plus height (36 + 50 = 86), and an empty part 0 of zero
	/// height gives 0. Failing those, the result is the header distance, or 0 when that is -0.05f.
	/// </summary>
	private float GetHeaderSpace(float topMargin)
	{
		if (m_headersFooters.IsEmpty && !m_headersFooters.LinkToPrevious && m_pageSetup.HeaderDistance < topMargin)
		{
			return 0f;
		}

		if (PageParts.Count > 0 && PageParts[0].Bounds.Height > 0f)
		{
			return m_pageSetup.HeaderDistance + PageParts[0].Bounds.Height;
		}

		if (PageParts.Count > 0 && PageParts[0].Bounds.Height <= 0f && PageParts[0].Children.Count == 0)
		{
			return 0f;
		}

		if (m_pageSetup.HeaderDistance != -0.05f)
		{
			return m_pageSetup.HeaderDistance;
		}

		return 0f;
	}

	/// <summary>
	/// Footer counterpart of GetHeaderSpace, using part 1, the footer distance and the bottom
	/// margin.
	/// </summary>
	private float GetFooterSpace(float bottomMargin)
	{
		if (m_headersFooters.IsEmpty && !m_headersFooters.LinkToPrevious && m_pageSetup.FooterDistance < bottomMargin)
		{
			return 0f;
		}

		if (PageParts.Count > 1 && PageParts[1].Bounds.Height > 0f)
		{
			return m_pageSetup.FooterDistance + PageParts[1].Bounds.Height;
		}

		if (PageParts.Count > 1 && PageParts[1].Bounds.Height <= 0f && PageParts[1].Children.Count == 0)
		{
			return 0f;
		}

		if (m_pageSetup.FooterDistance != -0.05f)
		{
			return m_pageSetup.FooterDistance;
		}

		return 0f;
	}

	/// <summary>
	/// The body rectangle for a column starts at the left margin plus offset. Its top is the larger
	/// of the top margin and the header space, and it ends at the larger of the bottom margin and
	/// the footer space. Page height 792, top 72, header space 86, bottom 72 and footer space 60
	/// give top 86 and height 634. Width is the client width with at most one column, the space
	/// between margins when column is null, otherwise the column's width.
	/// </summary>
	protected internal RectangleF GetColumnBounds(WelriTec.Column column, float offset)
	{
		WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
		SizeF pageSize = m_pageSetup.PageSize;
		// Math.Abs makes negative top and bottom margins count by their size.
		float top = Math.Abs(ResolveMargin(margins.Top));
		float left = ResolveLeftMargin(margins);
		float right = ResolveRightMargin(margins);
		float bottom = Math.Abs(ResolveMargin(margins.Bottom));
		float headerSpace = GetHeaderSpace(top);
		float footerSpace = GetFooterSpace(bottom);
		float width;
		if (m_section.Columns.Count <= 1)
		{
			width = m_section.PageSetup.ClientWidth;
		}
		else if (column == null)
		{
			width = pageSize.Width - (left + right);
		}
		else
		{
			width = column.Width;
		}

		float bodyTop = Math.Max(top, headerSpace);
		return new RectangleF(left + offset, bodyTop, width, pageSize.Height - (bodyTop + Math.Max(bottom, footerSpace)));
	}

	/// <summary>
	/// Walks down from the last page part through each block's last child and returns the first
	/// owner that is a Paragraph. A block with no children is never tested, so the result is null
	/// when a leaf comes first or there are two or fewer parts.
	/// </summary>
	internal WelriTec.Documents.Paragraph GetLastParagraph()
	{
		if (PageParts.Count <= 2)
		{
			return null;
		}

		LayoutBlock block = PageParts[PageParts.Count - 1];
		while (block != null && block.Children().Count > 0)
		{
			if ((object)block.Owner is WelriTec.Documents.Paragraph)
			{
				return (object)block.Owner as WelriTec.Documents.Paragraph;
			}

			block = block.Children()[block.Children().Count - 1];
		}

		return null;
	}

	/// <summary>
	/// Same walk as GetLastParagraph, returning the block instead of its paragraph.
	/// </summary>
	internal LayoutBlock GetLastParagraphBlock()
	{
		if (PageParts.Count <= 2)
		{
			return null;
		}

		LayoutBlock block = PageParts[PageParts.Count - 1];
		while (block != null && block.Children().Count > 0)
		{
			if ((object)block.Owner is WelriTec.Documents.Paragraph)
			{
				return block;
			}

			block = block.Children()[block.Children().Count - 1];
		}

		return null;
	}

	/// <summary>
	/// Same walk, stopping at a block owned by a Section or by a ChildWindow whose Parent is a
	/// Section.
	/// </summary>
	internal LayoutBlock GetLastSectionBlock()
	{
		if (PageParts.Count <= 2)
		{
			return null;
		}

		LayoutBlock block = PageParts[PageParts.Count - 1];
		while (block != null && block.Children().Count > 0)
		{
			if ((object)block.Owner is WelriTec.Section)
			{
				return block;
			}

			if ((object)block.Owner is ChildWindow && (object)((object)block.Owner as ChildWindow).Parent is WelriTec.Section)
			{
				return block;
			}

			block = block.Children()[block.Children().Count - 1];
		}

		return null;
	}

	/// <summary>
	/// Looks up the column at index, or null when out of range, and advances offset by its width
	/// plus spacing so that successive calls place columns side by side: width 200 and spacing 36
	/// give offsets 0, 236 and 472. An out-of-range index leaves offset unchanged.
	/// </summary>
	protected internal RectangleF GetColumnBounds(int index, ref float offset)
	{
		WelriTec.Column column = m_section.Columns.Count > index ? m_section.Columns[index] : null;
		RectangleF bounds = GetColumnBounds(column, offset);
		if (column != null)
		{
			offset = offset + (column.Width + column.Space);
		}

		return bounds;
	}

	/// <summary>
	/// Like GetColumnBounds but reads margins and size from m_section's own page setup and ignores
	/// header and footer space, so the top is simply the resolved top margin.
	/// </summary>
	protected internal RectangleF GetSectionColumnBounds(WelriTec.Column column, float offset)
	{
		WelriTec.Documents.MarginsF margins = m_section.PageSetup.Margins;
		SizeF pageSize = m_section.PageSetup.PageSize;
		float left = ResolveLeftMargin(margins);
		float right = ResolveRightMargin(margins);
		float top = Math.Abs(ResolveMargin(margins.Top));
		float bottom = Math.Abs(ResolveMargin(margins.Bottom));
		float width;
		if (m_section.Columns.Count <= 1)
		{
			width = m_section.PageSetup.ClientWidth;
		}
		else if (column == null)
		{
			width = pageSize.Width - (left + right);
		}
		else
		{
			width = column.Width;
		}

		return new RectangleF(left + offset, top, width, pageSize.Height - (top + bottom));
	}

	/// <summary>
	/// The result equals the height GetColumnBounds gives its rectangle, built from the same maxima
	/// of margins and header and footer space.
	/// </summary>
	protected internal float GetBodyHeight()
	{
		WelriTec.Documents.MarginsF margins = m_pageSetup.Margins;
		float pageHeight = m_pageSetup.PageSize.Height;
		float top = Math.Abs(ResolveMargin(margins.Top));
		float bottom = Math.Abs(ResolveMargin(margins.Bottom));
		float headerSpace = GetHeaderSpace(top);
		float footerSpace = GetFooterSpace(bottom);
		return pageHeight - (Math.Max(top, headerSpace) + Math.Max(bottom, footerSpace));
	}

	/// <summary>
	/// Only for column index 0, without stayInSection, and when a later section exists, m_section
	/// is reassigned before the bounds are computed. With moveToNext the next section is taken;
	/// without it the index is first lowered, so the current section is selected again. The
	/// reassignment persists and affects CurrentPageSetup and later calls.
	/// </summary>
	protected internal RectangleF GetColumnBounds(int index, ref float offset, bool stayInSection, bool moveToNext)
	{
		int sectionIndex = m_section.Document.Sections.IndexOf(m_section);
		if (!moveToNext)
		{
			sectionIndex--;
		}

		if (m_section.Document.Sections.Count - 1 > sectionIndex && index == 0 && !stayInSection)
		{
			m_section = m_section.Document.Sections[sectionIndex + 1];
		}

		WelriTec.Column column = m_section.Columns.Count > index ? m_section.Columns[index] : null;
		RectangleF bounds = GetSectionColumnBounds(column, offset);
		if (column != null)
		{
			offset = offset + (column.Width + column.Space);
		}

		return bounds;
	}
}
