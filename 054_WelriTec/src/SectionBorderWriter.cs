/*
 * Builds a new Section with no break, scans the stream and may turn off one section property, then
 * copies properties from a looked-up bookmark element onto it. The section is pushed on the
 * context's stack while BodyWriter fills its body and popped afterwards, so the Push and Pop must
 * stay paired around that call. When the bookmark has properties, the document's last section then
 * gets margins taken from an earlier section.
 */
using WelriTec;
using WelriTec.Documents;

internal class SectionBorderWriter
{
	private SectionBorderWriter()
	{
	}

	internal static void WriteSections(DocumentContext8 context, SectionInfo sectionInfo)
	{
		Section section = new Section(context.wwy());
		section.SectPr.agvw(SectionBreakType.NoBreak);
		DisableAutoHyphenation(context, section.SectPr);
		BookmarkElement bookmark = (BookmarkElement)context.wxb().dgz(context.wxe(), global::WelriTec.BookmarkStart.b("", 17), context.wxh());
		LayoutSettings settings = context.wwy().Settings.zka();
		settings.zkv(bookmark != null && bookmark.hvm());
		if (bookmark != null && bookmark.hvk() != null)
		{
			bookmark.hvk().dcn(section.SectPr);
		}
		context.wxm().Push(section);
		context.wxo(true);
		BodyWriter.ntb(context, global::WelriTec.BookmarkStart.b("", 17), section.Body);
		context.www(true);
		if (bookmark != null && bookmark.hvk() != null)
		{
			ApplyMargins(context.wwy().LastSection, bookmark);
		}
		context.wxm().Pop();
	}

	private static void ApplyMargins(Section target, BookmarkElement bookmark)
	{
		Section section = target;
		// Walks back from the target to the nearest section whose agvz value is nonzero; if none
		// is found, the walk resets to the target and the margins are left unchanged.
		while ((int)section.SectPr.agvz() == 0)
		{
			if (!(section.PreviousSibling is Section))
			{
				section = target;
				break;
			}
			section = section.PreviousSibling as Section;
		}
		if (section != target)
		{
			// The bookmark's offsets are added to the first and third margins only; e.g. 72 plus
			// 10 gives 82.
			target.PageSetup.Margins = new MarginsF(section.SectPr.agwt() + bookmark.hvn(), section.SectPr.agwd(), section.SectPr.agxc() + bookmark.hvl(), section.SectPr.agxe());
		}
	}

	private static void DisableAutoHyphenation(DocumentContext8 context, SectionProperties properties)
	{
		StreamDocumentReader reader = context.wxa();
		while (reader.jhw())
		{
			// Both reader values must equal the same constant, and entries for which wwx returns
			// true are skipped.
			if (!context.wwx(reader) && reader.jhl() == global::WelriTec.BookmarkStart.b("", 11) && reader.jhn() == global::WelriTec.BookmarkStart.b("", 11))
			{
				context.wxd(true);
				properties.agxd(false);
			}
		}
	}
}
