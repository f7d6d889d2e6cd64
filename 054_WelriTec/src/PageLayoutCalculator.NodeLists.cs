// Written from its callers: PageLayoutCalculator's node lists (item 0 header, 1 footer, 2.. body columns; FirstPageHeaders/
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

	// The footnote stack (twin PageLayoutCalculator.9 RemoveFootnoteLayout = .ApplyLineNumbering RemoveFootnote over FirstPageHeaders).
	internal ChildItemList lho()
	{
		return FirstPageHeaders;
	}

	// The stack the paginator places below the footnotes (DocumentPaginator.StartNewPage PositionFootnotes).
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

	// Header bottom and footer top space (twin PageLayoutCalculator.9: GetHeaderContentBottom/GetFooterOffset = .ApplyLineNumbering GetHeaderHeight/GetRemainingHeight).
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

	// The same two under the picture layouter's names (PictureLayouter.LayoutPicture: vku() - HeaderDistance, vkv() - FooterDistance).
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

	// The line-number counter and the section it counts in (etf/ᜇ to the line-number drawing _spr_.cs).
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

