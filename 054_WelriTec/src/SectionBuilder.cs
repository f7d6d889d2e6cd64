/*
 * Builds one document section from the reader stream: it creates a no-break section, reads its
 * properties, then looks up a range that sets a compatibility flag and can copy settings into the
 * section. The section is pushed onto the context stack while its body is wrapped, then popped.
 * When the range has a source, the last section's margins are offset from an earlier section.
 */
using WelriTec;
using WelriTec.Documents;

internal class SectionBuilder
{
	private SectionBuilder()
	{
	}

	internal static void BuildSection(DocumentContext4 context, SectionHeaderFooter headerFooter)
	{
		Section section = new Section(context.wwd());
		section.SectPr.aguz(SectionBreakType.NoBreak);
		ReadSectionProperties(context, section.SectPr);
		FieldRange2 range = (FieldRange2)context.wwg().dgi(context.wwj(), BookmarkStart.b("", 16), context.wwm());
		CompatibilityFlags flags = context.wwd().Settings.zjf();
		// The flag is true only when a range was found and it is enabled.
		flags.zka(range != null && range.GetIsEnabled());
		if (range != null && range.GetSource() != null)
		{
			range.GetSource().dbw(section.SectPr);
		}
		// Pushing before wrapping lets the wrapped body work against this section; the pop
		// afterward restores the stack.
		context.wwr().Push(section);
		context.wwt(true);
		SectionLayoutHelper.WrapWithBookmarks(context, BookmarkStart.b("", 16), section.Body);
		context.wwb(true);
		if (range != null && range.GetSource() != null)
		{
			ApplyMargins(context.wwd().LastSection, range);
		}
		context.wwr().Pop();
	}

	private static void ApplyMargins(Section section, FieldRange2 range)
	{
		Section current = section;
		// If the section's own value is nonzero, or no earlier sibling section has a nonzero
		// value, current ends as the original section and margins stay unchanged.
		while ((int)current.SectPr.agvc() == 0)
		{
			if (!(current.PreviousSibling is Section))
			{
				current = section;
				break;
			}
			current = current.PreviousSibling as Section;
		}
		if (current == section)
		{
			return;
		}
		// The first and third margin values add the range's opacity and duration to the found
		// section's values.
		section.PageSetup.Margins = new MarginsF(current.SectPr.agvw() + range.GetOpacity(), current.SectPr.agvg(), current.SectPr.agwf() + range.GetDuration(), current.SectPr.agwh());
	}

	private static void ReadSectionProperties(DocumentContext4 context, SectionProperties properties)
	{
		DocumentStreamReader reader = context.wwf();
		while (reader.jhb())
		{
			// Items the context consumes itself are skipped before the pair test.
			if (context.wwc(reader))
			{
				continue;
			}
			if (reader.jgq() == BookmarkStart.b("", 13) && reader.jgs() == BookmarkStart.b("", 13))
			{
				context.wwi(true);
				properties.agwg(false);
			}
		}
	}
}
