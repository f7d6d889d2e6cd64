// Written from its callers (WT51 S22): PageLayoutCalculator's node lists (item 0 header, 1 footer, 2.. body columns; FirstPageHeaders/
// FirstPageFooters the two note stacks), counters and page bounds under the names the paginator, FontResolver and the cj/ck renderings
// call them by (forwarders), and the LayoutNode state they read (bounds names, clip state, label, deferred flag).
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayoutCalculator
{
	internal ChildItemList lhn()
	{
		return HeaderFooters;
	}

	internal ChildItemList GetNodes()
	{
		return HeaderFooters;
	}

	internal ChildItemList HeaderFooterNodes()
	{
		return HeaderFooters;
	}

	// The same list as the table/paragraph layout helper reads it (DocumentLayoutHelper.7/.10: vjn().Count, vjn()[1].sli()).
	internal ChildItemList vjn()
	{
		return HeaderFooters;
	}

	// The footnote stack (twin PageLayoutCalculator.9 RemoveFootnoteLayout = .2 RemoveFootnote over FirstPageHeaders).
	internal ChildItemList lho()
	{
		return FirstPageHeaders;
	}

	// The stack the paginator places below the footnotes (DocumentPaginator.4 PositionFootnotes).
	internal ChildItemList lhp()
	{
		return FirstPageFooters;
	}

	// The running footnote number (Distance; RemoveFootnote steps it back, the next page starts from it).
	internal int lhq()
	{
		return Distance;
	}

	internal void SetFootnoteNumber(int value)
	{
		Distance = value;
	}

	// The page index the calculator was made with (SectionIndex: 0 for the first page, odd pages mirror margins).
	internal int lii()
	{
		return SectionIndex;
	}

	internal void lid(int value)
	{
		SectionIndex = value;
	}

	internal int GetPageNumber()
	{
		return SectionIndex;
	}

	internal void SetPageNumber(int value)
	{
		SectionIndex = value;
	}

	internal PageSetup lif()
	{
		return Layout;
	}

	internal byte GetVersion()
	{
		return DocumentVersion;
	}

	// The section the page's body belongs to (twin PageLayoutCalculator.9 FindSection).
	internal Section GetSection()
	{
		return FindSection();
	}

	// The page-ref fields the paginator fills in once bookmarks are placed (UpdateFieldResults reads EvenFields).
	internal System.Collections.Generic.List<WelriTec.Interface.IField> GetPageRefFields()
	{
		return EvenFields;
	}

	// Header bottom and footer top space (twin PageLayoutCalculator.9: GetHeaderContentBottom/GetFooterOffset = .2 GetHeaderHeight/GetRemainingHeight).
	internal float GetHeaderContentBottom()
	{
		return GetHeaderHeight();
	}

	internal float GetFooterOffset()
	{
		return GetRemainingHeight();
	}

	// The same header bottom / footer space under the cj/ck renderings' names (SharpDoc; twin ParagraphLayouter.27).
	internal float ᜑ()
	{
		return GetHeaderHeight();
	}

	internal float ᜩ()
	{
		return GetRemainingHeight();
	}

	// The same two under the picture layouter's names (PictureLayouter.10: vku() - HeaderDistance, vkv() - FooterDistance).
	internal float vku()
	{
		return GetHeaderHeight();
	}

	internal float vkv()
	{
		return GetRemainingHeight();
	}

	// ... and the table/paragraph layout helper's (DocumentLayoutHelper.10: vkf() - HeaderDistance, vkg() - FooterDistance;
	// DocumentLayoutHelper.2: vjz().PageSize).
	internal float vkf()
	{
		return GetHeaderHeight();
	}

	internal float vkg()
	{
		return GetRemainingHeight();
	}

	internal PageSetup vjz()
	{
		return Layout;
	}

	internal PageSetup GetCurrentPageSetup()
	{
		return Layout;
	}

	internal WelriTec.Interface.ISection SourceSection()
	{
		return SectionSource;
	}

	// The line-number counter and the section it counts in (as WT34's etf/ᜇ).
	internal int GetLineNumber()
	{
		return PageCount;
	}

	internal void SetLineNumber(int value)
	{
		PageCount = value;
	}

	internal Section GetCurrentSection()
	{
		return CurrentSection;
	}

	internal void SetCurrentSection(Section value)
	{
		CurrentSection = value;
	}
}

#if WELRITEC_LAYOUTNODE_RENDERING // the page and FontResolver work on LayoutBlock: the LayoutNode rendering of the laid-out node is out (WT99 S24)
internal partial class LayoutNode
{
	// The bounds of a page item under the names the cj/ck renderings read them by (spr᪼ dpv, spr᪺ dpe; as on LayoutBlock, WT34).
	internal System.Drawing.RectangleF dpv()
	{
		return GetBounds();
	}

	internal System.Drawing.RectangleF dpe()
	{
		return GetBounds();
	}

	// ... and the layout helper's (DocumentLayoutHelper.7/.10 sli, as on LayoutBlock, Gaps/LayoutElement.WT1.cs).
	internal System.Drawing.RectangleF sli()
	{
		return GetBounds();
	}
}

internal partial class LayoutNode
{
	// The clip state of a text-box node drawn twice (twins LayoutBlock IsLastOnLine/ClipRegion): while set, Render only
	// keeps the current clip of an inline text box (LayoutNode.2) and the page draws the box itself inside it (PageLayoutCalculator.3.2 RenderShapes).
	private bool skipped;

	private System.Drawing.RectangleF? savedClipBounds;

	internal bool IsSkipped()
	{
		return skipped;
	}

	internal void SetClipped(bool value)
	{
		skipped = value;
	}

	internal System.Drawing.RectangleF? GetClipBounds()
	{
		return savedClipBounds;
	}
}

internal partial class LayoutNode
{
	// The node's label, the text field GetText/SetText/itu hold (twin LayoutBlock.Label): the justification sets a run's
	// trimmed text with it (LayoutNode.6 isj = LayoutBlock.7 runs[i].Label), the paginator marks column-between lines
	// (DocumentPaginator.4 isj), the body layouter a split node (BodyLayouter.5 gbj = ColumnBalancer.5.3 PageBounds.Label),
	// and Render reads it (LayoutNode.2 GetKind = LayoutBlock.3 Label).
	internal string GetKind()
	{
		return GetText();
	}

	internal void isj(string value)
	{
		SetText(value);
	}

	internal void gbj(string value)
	{
		SetText(value);
	}
}

internal partial class LayoutNode
{
	// Set on a node whose text is filled in after layout (the paginator's NUMPAGES/SECTIONPAGES/PAGEREF field nodes,
	// DocumentPaginator.6); the paragraph drawing re-measures flagged field nodes (FontResolver.2 isg = ParagraphLayouter.3 IsPlaced).
	private bool deferred;

	internal bool isg()
	{
		return deferred;
	}

	internal void SetDeferred(bool value)
	{
		deferred = value;
	}
}

internal partial class LayoutNode
{
	// The justification spacing under the names FontResolver.2 and LayoutNode.6 call it by; twins ParagraphLayouter.3/.17 and
	// LayoutBlock.7/.8 (NestingLevel = space count, AbsoluteOffset = space width, LineSpacing = extra width).
	internal int ito()
	{
		return GetSpaceCount();
	}

	internal float itt()
	{
		return GetSpaceWidth();
	}

	internal float itr()
	{
		return GetExtraWidth();
	}

	internal void itk(int value)
	{
		SetSpaceCount(value);
	}

	internal void itk(float value)
	{
		SetSpaceWidth(value);
	}

	internal void itg(float value)
	{
		SetExtraWidth(value);
	}

	// The line pieces of a node split around a float (twin LayoutBlock.Segments, read by ParagraphLayouter.24 = FontResolver.22 isv),
	// and the bounds of a rotated picture's content (twin LayoutBlock.LayoutBounds: ParagraphLayouter.14 = FontResolver.12).
	private System.Collections.Generic.List<System.Drawing.RectangleF> segments;

	private System.Drawing.RectangleF contentBounds;

	internal System.Collections.Generic.List<System.Drawing.RectangleF> isv()
	{
		if (segments == null)
		{
			segments = new System.Collections.Generic.List<System.Drawing.RectangleF>();
		}
		return segments;
	}

	internal System.Drawing.RectangleF GetContentBounds()
	{
		return contentBounds;
	}

	internal void SetContentBounds(System.Drawing.RectangleF value)
	{
		contentBounds = value;
	}
}

internal partial class LayoutNode
{
	// A framed node's first and last piece flags: the frame paddings' top goes on the first, the bottom on the last (LayoutNode.2
	// IsFirst/IsLast = LayoutBlock.3 IsVisible/IsPageBreak). The paragraph drawing sets the last on a paragraph's last line and its
	// items (FontResolver.2 isp = ParagraphLayouter.3 IsPageBreak = true), the body layouter the first on a continued node
	// (BodyLayouter.5 gax = ColumnBalancer.5.3 CurrentBlock().IsVisible = true).
	private bool isFirst;

	private bool isLast;

	internal bool IsFirst()
	{
		return isFirst;
	}

	internal void gax(bool value)
	{
		isFirst = value;
	}

	internal bool IsLast()
	{
		return isLast;
	}

	internal void isp(bool value)
	{
		isLast = value;
	}
}

internal partial class LayoutNode
{
	// Set on the cells of a table's first row when it is drawn (LayoutNode.2 SetIsHeaderCell = LayoutBlock.3 IsMeasured = true); a
	// flagged cell's top border is not compared with the row above (FontResolver.23 itq = ParagraphLayouter.25 IsMeasured).
	private bool isHeaderCell;

	internal bool itq()
	{
		return isHeaderCell;
	}

	internal void SetIsHeaderCell(bool value)
	{
		isHeaderCell = value;
	}
}
#endif
