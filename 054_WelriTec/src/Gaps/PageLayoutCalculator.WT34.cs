// The page of a laid-out block under the names the cj/ck renderings (spr᪼, spr᪺) call (WT34 S21): forwarders to the members PageLayoutCalculator declares.
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Interface;

internal partial class PageLayoutCalculator
{
	internal ChildItemList ᜡ()
	{
		return HeaderFooters;
	}

	internal DrawPageState ᜏ()
	{
		return DrawState;
	}

	internal ISection ᜪ()
	{
		return SectionSource;
	}

	internal PageSetup ᜢ()
	{
		return GetPageSetup();
	}

	// The line-number counter and the section it counts in (twin ParagraphLayouter.2: PageCount, CurrentSection).
	internal int etf()
	{
		return PageCount;
	}

	internal void ᜄ(int value)
	{
		PageCount = value;
	}

	internal Section ᜇ()
	{
		return CurrentSection;
	}

	internal void ᜀ(Section value)
	{
		CurrentSection = value;
	}
}
